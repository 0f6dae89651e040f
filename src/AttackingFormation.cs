/*
 * Serializable pair recording which formation controller engages, and with which engagement type.
 */
using System;

[Serializable]
public class AttackingFormation
{
	public ClientFormationControl TheFormationControl;
	public EngagementType TypeOfEngagement;
	
}
