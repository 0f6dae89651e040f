/*
 * In-game sound effect ids for announcements and capture point events. Their values are implicit
 * and follow declaration order, so inserting a member anywhere but the end shifts every later
 * value. That would break any stored or indexed use of these integers, which is why the enemy-team
 * and bulk-damage announcements come after the tick and capture sounds rather than next to the
 * related announcements.
 */
using UnityEngine;

public enum IngameOnlySFX
{
    Announcement_BattleStarting    ,
    Announcement_ControlPoint_Captured_OwnTeam    ,
    Announcement_ControlPoint_Contested    ,
    Announcement_ControlPoint_Lost    ,
    Announcement_VisionPoint_Captured_OwnTeam    ,
    Announcement_VisionPoint_Contested    ,
    Announcement_VisionPoint_Lost    ,
    Announcement_Victory    ,
    Announcement_Defeat    ,
    Announcement_Disconnected    ,
    Announcement_OneMinRemain    ,
    Announcement_FormationUnderAttack    ,
    Announcement_InsufficientGems    ,
    ControlPoint_Tick    ,
    ControlPoint_Periodic_Captured    ,
    ControlPoint_Bulk_Captured    ,
    ControlPoint_Vision_Captured    ,
    ControlPoint_Health_Captured    ,
    Announcement_BulkDamagePoint_Captured_EnemyTeam    ,
    Announcement_BulkDamagePoint_Spawned    ,
    Announcement_BulkDamagePoint_Captured_OwnTeam    ,
    Announcement_VisionPoint_Captured_EnemyTeam    ,
    Announcement_ControlPoint_Captured_EnemyTeam    ,
}
