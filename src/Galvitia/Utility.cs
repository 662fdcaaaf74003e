/*
 * Shared helpers for the asset bundle code: platform folder names, the header test that separates
 * plain asset bundles from encrypted data, the MD5 digest compared against manifest versions, and
 * serializable name/version pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvitia
{
	namespace AssetBundles
	{
		public class Utility
		{
			public const string AssetBundlesOutputPath = "AssetBundles";
			public const string VersionFileName = "v.b";
			/// <summary>
			/// Written into each cache version record; changing it makes every existing record fail
			/// the check in AssetbundleCache, so all cached files are treated as missing.
			/// </summary>
			public const int AssetBundleSystemVersion = 2;

			public static string GetPlatformName(){
				return GetPlatformForAssetBundles( Application.platform );
			}

			private static string GetPlatformForAssetBundles( RuntimePlatform platform ){
				switch( platform ){
				case RuntimePlatform.Android:
					return "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
				case RuntimePlatform.WebGLPlayer:
					return "WebGL";
				case RuntimePlatform.WindowsPlayer:
					return "Windows";
				case RuntimePlatform.OSXPlayer:
					return "OSX";
				default:
					// Any other platform, the editor included, yields null.
					return null;
				}
			}

			// ヘッダチェック
			public static bool IsAssetbundle( byte[] src ){
				// Shorter arrays fail; otherwise the first seven bytes must spell UnityFS.
				if( src == null || src.Length < 7 ) return false;
				return src[0] == 'U' && src[1] == 'n' && src[2] == 'i' && src[3] == 't' && src[4] == 'y' && src[5] == 'F' && src[6] == 'S';
			}

			public string GetMD5( string path ){
				string result = String.Empty;
				using( System.IO.FileStream fs = new System.IO.FileStream( path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read )){
					using( System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider() ){
						byte[] hash = md5.ComputeHash( fs );
						md5.Clear();
						fs.Close();
						// Hash bytes become lowercase hex without separators, e.g. AB 01 gives
						// "ab01", so an MD5 digest is 32 characters.
						result = BitConverter.ToString( hash ).ToLower().Replace( "-", String.Empty );
					}
				}
				return result;
			}

			[Serializable]
			public class AssetBundleMD5Version
			{
				public List<AssetBundleMD5VersionParam> list;
			}

			[Serializable]
			public class AssetBundleMD5VersionParam
			{
				public string name;
				public string version;
			}
		}
	}
}
