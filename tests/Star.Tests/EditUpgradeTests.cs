using System.Linq;
using Galvitia;
using WWWTypes;
using Xunit;

public class EditUpgradeTests
{
	// キャラ詳細を閉じると set_shown が送られ, サーバーが覚えていて次の取得で見た印が付く (APIUtility は shown 0 を新着とする).
	[Fact]
	public void ClosingTheDetailMarksTheCharacterAsSeen()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		var before = GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p));
		PlayerCharacter ann = before.managedCharacters.First(c => c.characterId == 1000000);
		Assert.Equal(0, ann.shown);

		// CharaDetailPlayer.Request_CharacterSetShown の送り方.
		var shown = GameServerFixture.Send(cb => PlayerRequest.Charactersetshown(new PlayerRequestTypes.Charactersetshown { managedCharacterId = ann.managedCharacterId, shown = 1 }, cb), p => PlayerResponse.Charactersetshown(p));
		Assert.Equal(ResultCode.SUCCESS, shown.GetResult());

		var after = GameServerFixture.Send(cb => PlayerRequest.Charactergetall(cb), p => PlayerResponse.Charactergetall(p));
		Assert.Equal(1, after.managedCharacters.First(c => c.managedCharacterId == ann.managedCharacterId).shown);
	}
}
