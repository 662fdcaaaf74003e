using System;
using System.Collections.Generic;
using System.Linq;
using Galvitia;
using UnityEngine;
using WWWTypes;
using Xunit;

public class EditEquipTests
{
	// 武器装備: 店で作った武器を1枠目に付けて送るとサーバーが覚え, 外して (-1) 送ると外れる.
	[Fact]
	public void MadeWeaponIsEquippedAndRemovedInTheStoredParty()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		var made = GameServerFixture.Send(cb => PlayerRequest.Weaponmake(1, cb), p => PlayerResponse.Weaponmake(p));
		long blade = made.managedWeapons.Single(w => w.weaponId == 1100).managedWeaponId;
		PlayerBattleParty party = GameServerFixture.Send(cb => PlayerRequest.Battlepartygetall(cb), p => PlayerResponse.Battlepartygetall(p)).managedBattleParties[0];

		foreach (long weapon in new[] { blade, -1L })
		{
			party.managedWeaponIds[0] = weapon;
			var member = new PlayerBattlePartyMember { managedBattlePartyId = party.managedBattlePartyId, managedCharacterIds = party.managedCharacterIds, managedWeaponIds = party.managedWeaponIds };
			GameServerFixture.Send(cb => PlayerRequest.Battlepartysetall(new[] { member }, cb), p => PlayerResponse.Battlepartysetall(p));
			var after = GameServerFixture.Send(cb => PlayerRequest.Battlepartygetall(cb), p => PlayerResponse.Battlepartygetall(p));
			Assert.Equal(weapon, after.managedBattleParties[0].managedWeaponIds[0]);
		}
	}

	// 限界突破: 1回目は星の結晶1個と 1000 ゴールドで上限 +5, 2回目は結晶2個が要るので足りずに断られる.
	[Fact]
	public void LimitBreakSpendsTheCrystalAndTheNextOneIsShort()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		long ann = GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p)).managedCharacters.First(c => c.characterId == 1000000).managedCharacterId;

		var first = GameServerFixture.Send(cb => PlayerRequest.Characterlimitbreak(ann, 0, 0, cb), p => PlayerResponse.Characterlimitbreak(p));
		Assert.Equal(1, first.managedCharacter.levelBreak);
		Assert.Equal(35, first.managedCharacter.levelLimit);
		Assert.Equal(10000L - 1000L, first.gold);
		Assert.DoesNotContain(first.itemSummary, i => i.id == 4);

		var second = GameServerFixture.Send(cb => PlayerRequest.Characterlimitbreak(ann, 0, 0, cb),
			p => PlayerResponse.Characterlimitbreak(p, ResponseCommon.DialogType.None, new List<ResultCode> { ResultCode.ITEM_IS_SHORT }));
		Assert.Equal((int)ResultCode.ITEM_IS_SHORT, second.resultCode);
	}

	// 進化: 素材 (結晶5個) が無ければ断られ, キャラはそのまま.
	[Fact]
	public void EvolutionWithoutTheMaterialIsRefused()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		long ann = GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p)).managedCharacters.First(c => c.characterId == 1000000).managedCharacterId;

		var evo = GameServerFixture.Send(cb => PlayerRequest.Characterevolution(ann, 0, cb),
			p => PlayerResponse.Characterevolution(p, ResponseCommon.DialogType.None, new List<ResultCode> { ResultCode.ITEM_IS_SHORT }));

		Assert.Equal((int)ResultCode.ITEM_IS_SHORT, evo.resultCode);
		Assert.Contains(GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p)).managedCharacters, c => c.managedCharacterId == ann && c.characterId == 1000000);
	}

	// サポート編成: 2組目の1枠目に入れて2組目を使うと送れば, サーバーが覚えている.
	[Fact]
	public void SecondSupportPartyChosenIsStored()
	{
		GameServerFixture.SignUpAndLogIn("Alice");
		long beth = GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p)).managedCharacters.First(c => c.characterId == 1001000).managedCharacterId;
		PlayerSupport[] supports = GameServerFixture.Send(cb => SupportcharacterRequest.GetAll(cb), p => SupportcharacterResponse.GetAll(p)).supportCharacters;
		Assert.Equal(8, supports[1].managedCharacterIds.Length);

		supports[1].managedCharacterIds[0] = beth;
		for (int i = 0; i < supports.Length; i++)
		{
			supports[i].active = i == 1 ? 1 : 0;
		}
		GameServerFixture.Send(cb => SupportcharacterRequest.Set(supports, cb), p => SupportcharacterResponse.Set(p));

		PlayerSupport[] after = GameServerFixture.Send(cb => SupportcharacterRequest.GetAll(cb), p => SupportcharacterResponse.GetAll(p)).supportCharacters;
		Assert.Equal(new[] { 0, 1, 0 }, after.Select(s => s.active));
		Assert.Equal(beth, after[1].managedCharacterIds[0]);
	}
}
