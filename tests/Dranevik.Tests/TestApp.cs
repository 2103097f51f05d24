using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-ins keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestApp
{
	// A clean engine, cloud, device, social and store, with a data folder of the test's own.
	public static string Reset()
	{
		string dir = Path.Combine(Path.GetTempPath(), "dranevik-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.Reset(dir);
		EngineHost.LevelLoader = Scenes.Load;
		KiiCorp.Cloud.Storage.KiiServer.Reset();
		AndroidDevice.Reset();
		// The device folder is cached once per process: point it at this test's folder.
		typeof(OfflineSerialisedData).GetField("mRootDirectory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		FB.Reset();
		SIS.IAPManager.Reset();
		SIS.DBManager.Reset();
		return dir;
	}
}
