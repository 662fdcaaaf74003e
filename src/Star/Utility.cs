using UnityEngine;
using Galvitia;
using UnityEngine.UI;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace Star
{
	public static class Utility
	{
		public static string GetiOSVersion()
		{
			string version = null;
			#if (UNITY_EDITOR)
			#elif (UNITY_IPHONE)
			version = UnityEngine.iOS.Device.systemVersion;
			#endif
			return version;
		}

		/// <summary>
		/// 環境の差異を吸収したURL変更
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static string ConvertKrrURL(string url)
		{
			return url;
		}

		// DLLで組み込まれる可能性がある関数群には[Conditional("UNITY_EDITOR")]をつけておく
		[Conditional("UNITY_EDITOR")]
		public static void ReassignShader(Material mat)
		{
		}

		[Conditional("UNITY_EDITOR")]
		public static void ReassignShader(GameObject go)
		{
			Renderer[] renderers = null;
			
			renderers = go.GetComponents<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				Material[] mats = renderer.materials;
				foreach(Material mat in mats)
				{
				}
			}
			
			renderers = go.GetComponentsInChildren<Renderer>(true);
			foreach(Renderer renderer in renderers)
			{
				Material[] mats = renderer.materials;
				foreach(Material mat in mats)
				{
				}
			}

			GalvitiaParticleEmitter[] mpes = go.GetComponentsInChildren<GalvitiaParticleEmitter>(true);
			foreach (var mpe in mpes)
			{
			}
		}

		[Conditional("UNITY_EDITOR")]
		public static void ReassignImageShader(GameObject go)
		{
			Image[] images= null;
			
			images = go.GetComponents<Image>();
			foreach(Image image in images)
			{
			}
			
			images = go.GetComponentsInChildren<Image>(true);
			foreach(Image image in images)
			{
			}
		}

		public static void ReassignSharedShader(GameObject go)
		{
			Renderer[] renderers = null;
			
			renderers = go.GetComponents<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				Material[] mats = renderer.sharedMaterials;
				foreach(Material mat in mats)
				{
				}
			}
			
			renderers = go.GetComponentsInChildren<Renderer>(true);
			foreach(Renderer renderer in renderers)
			{
				Material[] mats = renderer.sharedMaterials;
				foreach(Material mat in mats)
				{
				}
			}

			GalvitiaParticleEmitter[] mpes = go.GetComponentsInChildren<GalvitiaParticleEmitter>();
			foreach (var mpe in mpes)
			{
			}
		}

		public static bool CheckTapUI(GameObject go)
		{
			Transform tempTs = go.transform;
			while (tempTs.GetComponent<Canvas>() == null)
			{
				tempTs = tempTs.parent;
				if (tempTs == null)
				{
					break;
				}
			}
			if(tempTs == null)
			{
				return true;
			}

			Canvas tempCanvas = tempTs.GetComponent<Canvas>();
			if(tempCanvas == null)
			{
				return true;
			}

			Vector2 pos = RectTransformUtility.WorldToScreenPoint(tempCanvas.worldCamera, go.GetComponent<RectTransform>().position);
			PointerEventData tempPED = new PointerEventData(EventSystem.current);
			tempPED.position = pos;
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(tempPED, results);
			if(results == null || results.Count == 0)
			{
				return true;
			}
			GameObject tempHitObj = results[0].gameObject;

			List<GameObject> tempList = GetAllGameObject(go);
			for (int i = 0; i < tempList.Count; i++)
			{
				if(tempList[i]==tempHitObj)
				{
					return true;
				}
			}

			return go==tempHitObj;
		}

		public static List<GameObject> GetAllGameObject(this GameObject go)
		{
			List<GameObject> tempGoList = new List<GameObject>();
			GetChildrenGameObjects(go, ref tempGoList);
			return tempGoList;
		}
		public static void GetChildrenGameObjects(GameObject go, ref List<GameObject> allChildren)
		{
			Transform temp = go.GetComponentInChildren<Transform>();
			if (temp.childCount == 0)
			{
				return;
			}
			foreach (Transform child in temp)
			{
				allChildren.Add(child.gameObject);
				GetChildrenGameObjects(child.gameObject, ref allChildren);
			}
		}
	}
}
