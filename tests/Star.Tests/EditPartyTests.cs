using System;
using Galvitia;
using UnityEngine;
using WWWTypes;
using Xunit;

public class EditPartyTests
{
	// パーティ編成: 枠を空けて名前を変えると, サーバーが覚えていて次の取得で返す.
	[Fact]
	public void PartySetAllAndSetNameAreStoredByTheServer()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		PlayerResponseTypes.Battlepartygetall before = null;
		NetworkQueueManager.Request(PlayerRequest.Battlepartygetall(p => before = PlayerResponse.Battlepartygetall(p)));
		GameServerFixture.RunUntil(() => before != null);
		PlayerBattleParty party = before.managedBattleParties[0];
		Assert.NotEqual(-1L, party.managedCharacterIds[2]);

		party.managedCharacterIds[2] = -1;
		party.managedWeaponIds[2] = -1;
		var member = new PlayerBattlePartyMember { managedBattlePartyId = party.managedBattlePartyId, managedCharacterIds = party.managedCharacterIds, managedWeaponIds = party.managedWeaponIds };
		PlayerResponseTypes.Battlepartysetall setAll = null;
		NetworkQueueManager.Request(PlayerRequest.Battlepartysetall(new[] { member }, p => setAll = PlayerResponse.Battlepartysetall(p)));
		GameServerFixture.RunUntil(() => setAll != null);
		PlayerResponseTypes.Battlepartysetname setName = null;
		NetworkQueueManager.Request(PlayerRequest.Battlepartysetname(party.managedBattlePartyId, "Vanguard", p => setName = PlayerResponse.Battlepartysetname(p)));
		GameServerFixture.RunUntil(() => setName != null);

		PlayerResponseTypes.Battlepartygetall after = null;
		NetworkQueueManager.Request(PlayerRequest.Battlepartygetall(p => after = PlayerResponse.Battlepartygetall(p)));
		GameServerFixture.RunUntil(() => after != null);
		Assert.Equal(-1L, after.managedBattleParties[0].managedCharacterIds[2]);
		Assert.Equal(-1L, after.managedBattleParties[0].managedWeaponIds[2]);
		Assert.Equal("Vanguard", after.managedBattleParties[0].name);
	}
}
