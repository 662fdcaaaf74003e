using System;
using System.Reflection;
using Star;
using Xunit;
using Xunit.Sdk;

// The engine stand-in keeps one frame loop for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: NewDevice]

/// <summary>
/// Each test starts on a new device, whatever ran before it: the saves whose file names the process fixes at their
/// first use (under this run's own folder) hold no account or settings of an earlier test.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public class NewDeviceAttribute : BeforeAfterTestAttribute
{
	public override void Before(MethodInfo test)
	{
		UnityEngine.EngineLoop.DataFolder = System.IO.Directory.CreateTempSubdirectory().FullName;
		AccessSaveData.Inst.Reset();
		AccessSaveData.Inst.Save();
		// ResetSave keeps the lists' filters and sorts; a new device has none
		LocalSaveData.Inst.UIFilterParams = null;
		LocalSaveData.Inst.UISortParams = null;
		LocalSaveData.Inst.ResetSave();
		PreviewLabs.PlayerPrefs.DeleteKey("LocalNotificationIds");
	}
}
