/*
 * Converts the text inside XML nodes into numbers, flags, vectors, colors, rectangles and bounds,
 * and adds small render and scaling helpers. The vector converters split the node text on ':' and
 * read the part after it as comma-separated floats in the invariant culture. The simple getters
 * report a null node through Helper.Break and return a fallback value.
 */
using UnityEngine;
using System.Xml;

namespace Galvitia
{
public static partial class GalvitiaUtility
{
	//
	// Node変換系
	//
	public static int MakeEnumFromXmlNode(XmlNode xmlNode)
	{
		if(xmlNode == null) {
				Helper.Break(false, "MakeEnumFromXmlNode ... XmlNode is not existed.");
				return -1;
			}
		// The text "3:abc" gives 3, and the part after the colon is ignored. Non-numeric text
		// before the colon makes int.Parse throw.
		string[] wkStr = xmlNode.InnerXml.Split(":".ToCharArray());
		int wkEnum = int.Parse(wkStr[0]);
		return	wkEnum;
	}
	//////////////////////////////////////
	public static bool MakeBoolFromXmlNode(XmlNode xmlNode)
	{
		if(xmlNode == null) {
				Helper.Break(false, "MakeBoolFromXmlNode ... XmlNode is not existed.");
				return false;
			}
		// The match is case-sensitive: only the exact text True gives true, so "true" gives false.
		return	xmlNode.InnerXml.Equals("True");
	}

	//////////////////////////////////////
	public static int MakeIntFromXmlNode(XmlNode xmlNode)
	{
		if(xmlNode == null) {
				Helper.Break(false, "MakeIntFromXmlNode ... XmlNode is not existed.");
				return 0;
			}
		return	int.Parse(xmlNode.InnerXml);
	}

	//////////////////////////////////////
	public static float MakeFloatFromXmlNode(XmlNode xmlNode)
	{
		if(xmlNode == null) {
				Helper.Break(false, "MakeFloatFromXmlNode ... XmlNode is not existed.");
				return 0.0f;
			}
		// The invariant culture parses "1.5" the same on every locale, whereas MakeIntFromXmlNode
		// uses the current culture.
		return	float.Parse(xmlNode.InnerXml, System.Globalization.CultureInfo.InvariantCulture);
	}

	//////////////////////////////////////
	public static string MakeStringFromXmlNode(XmlNode xmlNode)
	{
		if(xmlNode == null) {
				Helper.Break(false, "MakeStringFromXmlNode ... XmlNode is not existed.");
				return string.Empty;
			}
		return	xmlNode.InnerXml;
	}
	
	//////////////////////////////////////
	public static Vector2 MakeFloat2FromXmlNode(XmlNode xmlNode)
	{
		// There is no null check here. The node must exist and its text must contain a colon, so
		// "v:1.5,2" gives (1.5, 2).
		string[] wkStr = xmlNode.InnerXml.Split(":".ToCharArray());
		string[] xy = wkStr[1].Split(",".ToCharArray());

		return new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
	}
	
	//////////////////////////////////////
	public static Vector4 MakeVectorFromXmlNode(XmlNode xmlNode)
	{
		string[] wkStr = xmlNode.InnerXml.Split(":".ToCharArray());
		string[] xyzw = wkStr[1].Split(",".ToCharArray());

		return new Vector4(float.Parse(xyzw[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyzw[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyzw[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyzw[3], System.Globalization.CultureInfo.InvariantCulture));
	}
	
	//////////////////////////////////////
	public static void MakeIntArrayFromXmlNode(out int [] iArray, XmlNode xmlNode)
	{
		// This text has no colon prefix: "1,2,3" gives a three-element array, while empty text
		// makes int.Parse throw.
		string[] wkStr = xmlNode.InnerXml.Split(",".ToCharArray());
		iArray = new int[wkStr.Length];

		for(int i=0; i<wkStr.Length; i++)
		{
			iArray[i] = int.Parse(wkStr[i]);
		}
	}
	
	//////////////////////////////////////
	public static Color MakeColorFromXmlNode(XmlNode xmlNode)
	{
		if(xmlNode == null) {
				Helper.Break(false, "MakeColorFromXmlNode ... XmlNode is not existed.");
				return	Color.black;
			}
		Vector4 wkVec = MakeVectorFromXmlNode(xmlNode);
		// The four parsed values become r, g, b and a, in that order.
		return	(Color)wkVec;
	}

	//////////////////////////////////////
	public static Rect MakeRectFromXmlNode(XmlNode xmlNode)
	{
		Vector4	wkVec = MakeVectorFromXmlNode(xmlNode);
		Rect	wkRect = new Rect(wkVec.x, wkVec.y, wkVec.z, wkVec.w);
		return	wkRect;
	}
	
	//////////////////////////////////////
	public static Bounds MakeAABBFromXmlNode(XmlNode xmlNode)
	{
		// Reads the child nodes AABB.Min and AABB.Max, and the Vector3 cast drops each fourth
		// component.
		return	new Bounds {
			min = (Vector3)MakeVectorFromXmlNode(xmlNode.SelectSingleNode("AABB.Min")),
			max = (Vector3)MakeVectorFromXmlNode(xmlNode.SelectSingleNode("AABB.Max"))
		};
	}
	
	//
	// 汎用
	//
	//////////////////////////////////////
	static public ProjDepend.eRenderQueue RenderStageToRenderQueue(eRenderStage renderStage, int renderOrder)
	{
		// Each stage owns 125 queue slots. Stage 2 with order 130 gives 250 + 5 = 255, and stages
		// from 22 up shift one slot higher, so stage 22 with order 0 gives 2751. A negative order
		// keeps its sign under %, which lands below the stage's base.
		int wkOrder = renderOrder % 125;
		if((int)renderStage < 22)
			return (ProjDepend.eRenderQueue)((int)renderStage * 125 + wkOrder);
		return	(ProjDepend.eRenderQueue)((int)renderStage * 125 + wkOrder + 1);
	}

	//////////////////////////////////////
	public static bool FloatEqual(float f0, float f1, float threshold = 0.000001f)
	{
		float wkValue = Mathf.Abs(f0 - f1);
		// The comparison is inclusive, so a difference exactly equal to threshold still counts as
		// equal.
		return wkValue <= threshold;
	}

	//////////////////////////////////////
	public static Vector3 CM2M(Vector3 v)
	{
		// Divides by 100, so 250 becomes 2.5.
		return v / 100.0f;
	}
	
	//////////////////////////////////////
	public static float CM2M(float v)
	{
		return v / 100.0f;
	}
}
}
