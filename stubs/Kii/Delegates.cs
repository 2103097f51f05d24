// Stand-in for the Kii cloud SDK (the game's server, in-process): callback shapes. Callbacks run at once.
using System;

namespace KiiCorp.Cloud.Storage
{
	public delegate void KiiObjectCallback(KiiObject obj, Exception e);
	public delegate void KiiUserCallback(KiiUser user, Exception e);
	public delegate void KiiCallback(Exception e);
	public delegate void KiiQueryCallback<T>(KiiQueryResult<T> result, Exception e);
	public delegate void CountCallback(KiiBucket bucket, KiiQuery query, int count, Exception e);
	public delegate void KiiObjectBodyProgressPercentageCallback(KiiObject obj, float progress);
	public delegate void KiiObjectPublishCallback(KiiObject obj, string url, Exception e);
	public delegate void KiiServerCodeEntryCallback(KiiServerCodeEntry entry, KiiServerCodeEntryArgument argument, KiiServerCodeExecResult result, Exception e);
	public delegate void KiiPushInstallationCallback(Exception e);
}
