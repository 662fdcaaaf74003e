/*
 * Lists the .prefab files in one folder whose names contain both a key and a mask, and returns
 * each as an AnimSettings holding a short name and an extension-free path relative to the app
 * root. The sub number fills {0} in both the folder pattern and the mask pattern.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Star
{
/// <summary>
/// アニメーションファイル選択のためのデバッグ用途クラス。
/// </summary>
public class AnimeFileEdit
{

	/// <summary>
	/// ディレクトリのファイル列挙。
	/// </summary>
	public static List<AnimSettings> AnimationListUp(string fapppath, string filepath, string fmaskname, string fkeyname, int fsubno)
	{
		List<AnimSettings> FileNames = new List<AnimSettings> (); //結果格納用。
		DirectoryInfo Targetfiles;
		FileInfo[] fileinfo;

		string wfilepath = string.Format (filepath, fsubno);
		string maskname = string.Format (fmaskname, fsubno);
		//保持フォルダを検索。
		Targetfiles = new DirectoryInfo(fapppath+wfilepath);
		fileinfo = Targetfiles.GetFiles("*.prefab");
		
		//条件検索後にファイル名をリストに格納。
		int i;
		int wMax = fileinfo.Length;
		for(i=0;i<wMax; i++){
			if(fileinfo[i].Name.IndexOf(fkeyname) >=0 && fileinfo[i].Name.IndexOf(maskname) >=0)
            {
                 var wfullname = fileinfo[i].FullName.Replace("\\", "/");
				// The separators are turned into slashes first, so fapppath must use slashes for
				// its prefix to be removed.
				wfullname = wfullname.Replace(fapppath, string.Empty);
	
                var wname = fileinfo[i].Name.Replace(maskname, string.Empty);
			    var wname2 = wname.Replace(".prefab", string.Empty);
                FileNames.Add(new AnimSettings (wname2, wfullname.Replace (".prefab", string.Empty)));
			}

		}
		return FileNames;
}

}

}
