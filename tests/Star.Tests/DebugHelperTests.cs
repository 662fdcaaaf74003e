/*
 * Tests AnimeFileEdit.AnimationListUp on a temporary folder of empty prefab files, and the name
 * offset table of MLD_Writer.
 */
using System.Collections.Generic;
using System.IO;
using Galvitia;
using Star;
using Xunit;

public class DebugHelperTests
{
	[Fact]
	public void AnimationListUpListsMatchingPrefabsOfTheSubFolder()
	{
		// Backslashes become slashes and a slash ends the path, because the paths below are joined
		// by plain concatenation.
		string app = Directory.CreateTempSubdirectory().FullName.Replace("\\", "/") + "/";
		Directory.CreateDirectory(app + "Anim3");
		File.WriteAllText(app + "Anim3/ch_idle_m3.prefab", "");
		File.WriteAllText(app + "Anim3/ch_walk_m3.prefab", "");
		File.WriteAllText(app + "Anim3/en_idle_m3.prefab", "");
		File.WriteAllText(app + "Anim3/ch_run_m2.prefab", "");

		// With 3, the folder is Anim3 and the suffix is _m3. en_idle_m3 lacks the ch_ prefix and
		// ch_run_m2 has _m2, so neither is listed. Each key drops the suffix.
		List<AnimSettings> list = AnimeFileEdit.AnimationListUp(app, "Anim{0}", "_m{0}", "ch_", 3);
		list.Sort((a, b) => a.m_ActionKey.CompareTo(b.m_ActionKey));

		Assert.Equal(2, list.Count);
		Assert.Equal("ch_idle", list[0].m_ActionKey);
		Assert.Equal("Anim3/ch_idle_m3", list[0].m_ResoucePath);
		Assert.Equal("ch_walk", list[1].m_ActionKey);
	}

	[Fact]
	public void NameTableGivesEachNameOneOffset()
	{
		var writer = new MLD_Writer();
		writer.m_NameDB = new List<string>();
		writer.AddName("ab");
		writer.AddName("c");
		writer.AddName("ab");

		// The duplicate counts once: "ab" takes 3 from offset 10 and "c" takes 2 from 13, 5 in
		// all.
		Assert.Equal(5, writer.MakeNameOffsDB(10));
		Assert.Equal(10, writer.GetOffs("ab"));
		Assert.Equal(13, writer.GetOffs("c"));
	}
}
