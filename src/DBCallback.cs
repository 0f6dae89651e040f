/*
 * Callbacks that receive uGameDB requests for a profile-and-card get or a save.
 */
using uGameDB;

public delegate void DBGetCallBack(Request getProfileSucceed, Request getCardSucceed);
public delegate void DBSaveCallBack(Request saveRequest);
