/*
 * Plain container of per-match counters, such as health delta, card use, captures and kill types,
 * all starting at zero.
 */
using UnityEngine;

public class TrophyGameData {
	public int DeltaHealth;
	public int CardUsed;
	public int CapturePt;
	public int FormKill;
	public int FormLost;
	public int CaptureCPt;
	public int CapturePPt;
	public int RangeKMelee;
	public int MountKRange;
	public int MeleeKillMount;
	public int KillMagic;
	public int MagicKillMagic;
	public int Tutorial;

	public TrophyGameData(){
	}
}
