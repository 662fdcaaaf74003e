/*
 * Loads a comma-separated text file into memory when constructed, one string array per line, and
 * serves cells by row and column. A row or column past the end reads as an empty string, and the
 * numeric getters turn any cell that fails to parse into 0, so missing data gives defaults rather
 * than exceptions.
 */
using  System;
using  System.IO;
using System.Collections;
using UnityEngine;

public class CSVReader
{
  	private string m_path;					//CSVのパス
    /// <summary>
    /// Each element is the string[] from one line, and rows may have different lengths.
    /// </summary>
    private ArrayList m_strings;			//CSVのデータ
    
    ///////////////////////////////////
    public CSVReader(string path)
    {
        parse(path);
    }
    
    ///////////////////////////////////
    public void parse(string path)
    {
        m_path = path;

		Debug.Log(path + "\n");

		FileInfo fileInfo = new FileInfo(path);
		// When the file is missing m_strings is left empty, so getRowSize returns 0.
		m_strings = new ArrayList();
		if( fileInfo == null || fileInfo.Exists == false )
		{
			Debug.Log("[" + m_path + "] is not found");
			return;
		}

		StreamReader reader = new StreamReader(m_path);
        if(reader == null){
            Debug.Log("[" + m_path + "] is not readable");
            return;
        }
        m_strings = new ArrayList();
        string line;
        while((line = reader.ReadLine()) != null){
            // The split does no quote handling, so the line a,"b,c" gives three fields: a, "b and
            // c".
            string[] values = line.Split(new char[]{','});
            m_strings.Add(values);
        }
        reader.Close();
        reader = null;
    }
 
     ///////////////////////////////////
    public string get(int row, int col)
    {
        // Only the upper bound is checked, so a negative row or column throws.
        if(getRowSize() <= row){
            return string.Empty;
        }
        string[] values = (string[])m_strings[row];
        if(values.Length <= col){
            return string.Empty;
        }
        return values[col];
    }
 
    ///////////////////////////////////
    public int getRowSize(){
        return m_strings.Count;
    }
 
    ///////////////////////////////////
    public int getColumnSize(int row){
        if(getRowSize() <= row){
            return 0;
        }
        string[] values = (string[])m_strings[row];
        return values.Length;
    }

    ///////////////////////////////////
    public int getInt(int row, int col)
	{
		string str = get(row, col);
		int value = 0;
		// The TryParse result is ignored, so "abc" or an empty cell both give 0. Parsing uses the
		// current culture.
		int.TryParse(str, out value);
		return value;
    }

    ///////////////////////////////////
    public float getFloat(int row, int col)
	{
		string str = get(row, col);
		float value = 0;
		float.TryParse(str, out value);
		return value;
    }

    ///////////////////////////////////
    public double getDouble(int row, int col)
	{
		string str = get(row, col);
		double value = 0;
		double.TryParse(str, out value);
		return value;
    }
}
