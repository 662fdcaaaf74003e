/*
 * Reads the sheet count, then for each sheet a name and a row count for SheetDataTag, which must
 * read exactly that sheet's rows so the next name lines up.
 */
namespace Star
{
	/// <summary>
	/// シート形式のバイナリ表. 先頭にシート数、シートごとに名前(GetMsgName)と行数(int)、続けて行データ
	/// </summary>
	public abstract class IXlsBinForm
	{
		public void RealBinFile(BinaryReader pfiles)
		{
			int sheetnum = pfiles.GetInt();
			for (int i = 0; i < sheetnum; i++)
			{
				string sheetname = pfiles.GetMsgName();
				int tablenum = pfiles.GetInt();
				SheetDataTag(sheetname, tablenum, pfiles);
			}
		}

		public abstract void SheetDataTag(string psheetname, int ftablenum, BinaryReader pfiles);
	}
}
