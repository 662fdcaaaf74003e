using Galvitia;
using Star;
using UnityEngine;
using Xunit;

public class DatabaseManagerTests
{
	[Fact]
	public void PrepareLoadsTheTablesFromTheAssetServer()
	{
		EngineLoop.Reset();
		EngineLoop.DataFolder = System.IO.Directory.CreateTempSubdirectory().FullName;
		GameServerFixture.Start();
		GalvitiaResourceManager.SetAssetbundleServer(AssetServerSettings.assetServerURL);
		GameServerFixture.RunUntil(() => GalvitiaResourceManager.isReadyAssetbundle);

		var db = new DatabaseManager();
		db.Prepare();
		GameServerFixture.RunUntil(() =>
		{
			db.Update();
			return !db.IsPreparing();
		});

		Assert.False(db.IsPreparing());
		Assert.NotEmpty(db.CharaListDB.m_Params);
		Assert.Equal("Beth", db.NamedListDB.GetParam((eCharaNamedType)1).m_NickName);
	}
}
