/*
 * Maps display order positions to title types and their display names, using the order that
 * TitleListDB.CalcSortedTitleID returns. Setup must run first, because every other method reads
 * the table and database it stores. It returns the instance so creation and setup can be chained.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using zlib;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoIdentity.Model;
using Amazon.Runtime;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;

namespace Star
{
	public class eTitleTypeConverter
	{
		private TitleListDB		m_DB;
		private eTitleType[]	m_Table;

		public eTitleTypeConverter()
		{
		}

		public eTitleTypeConverter Setup()
		{
			m_DB	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TitleListDB;
			m_Table	= m_DB.CalcSortedTitleID();
			return	this;
		}

		public	int HowManyTitles()
		{
			return	m_Table.Length;
		}

		public	eTitleType[]	GetOrderTitleTypes()
		{
			return	m_Table;
		}

		public	eTitleType ConvertFromOrderToTitleType( int order )
		{
			// order must be from 0 to HowManyTitles() - 1; otherwise the array access throws.
			return	m_Table[ order ];
		}

		public	string ConvertFromOrderToTitleName( int order )
		{
			eTitleType	title_type = ConvertFromOrderToTitleType( order );
			return	m_DB.GetParam( title_type ).m_DisplayName;
		}

		public	string[] GetOrderTitles()
		{
			string[]	order_titles = new string[ HowManyTitles() ];
			// Entry i holds the display name of the title at order i.
			for( int i = 0; i < order_titles.Length; i++ )
			{
				order_titles[ i ] = ConvertFromOrderToTitleName( i );
			}
			return	order_titles;
		}
	}
}
