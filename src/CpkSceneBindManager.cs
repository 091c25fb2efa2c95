/*
 * Binds the CPK files listed for a name prefix at the current game time and keeps at most
 * BindLimitNum of them bound. It unbinds the extras when the list goes over the limit and unbinds
 * all of them on destroy. The list is kept in request order, oldest first.
 */
using System.Collections.Generic;
using Dorbetor;
using static MasterData;

public class CpkSceneBindManager : UnityEngine.MonoBehaviour
{
	public int		BindLimitNum	=	20;

	private List<CpkVersion>	m_bindCpkList	=	new List<CpkVersion>();

	public void RequestBind( string prefix )
	{
		int now			=	Singleton<UserStatus>.GetInstance().playerBasic.now();

		List<CpkVersion>	cpkList	=	Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName( prefix , now );

		foreach( CpkVersion cpk in cpkList )
		{
			AdxFileManager.GetInstance().BindCpkFile( cpk.cpk_file_name , cpk.priority );

			// A file that is requested again is moved to the end of the list, so it counts as the
			// newest.
			int index	=	m_bindCpkList.FindIndex( item => item.cpk_file_name == cpk.cpk_file_name );
			if( index >= 0 )
			{
				m_bindCpkList.RemoveAt(index);
			}
			m_bindCpkList.Add(cpk);
		}

		// The least recently requested entries beyond BindLimitNum are unbound and removed from the list.
		if( BindLimitNum < m_bindCpkList.Count )
		{
			// With the default limit of 20 and 23 entries, removeNum is 3, so the entries at
			// indices 0 to 2 are unbound.
			int removeNum	=	m_bindCpkList.Count - BindLimitNum;
			for( int i=0;i<removeNum;i++ )
			{
				AdxFileManager.GetInstance().UnblindCpk( m_bindCpkList[i].cpk_file_name );
			}
			m_bindCpkList.RemoveRange( 0 , removeNum );
		}
	}

	public bool IsBindCpkFileAll()
	{
		return AdxFileManager.GetInstance().IsBindCpkFileAll();
	}

	public void UnbindCpk()
	{
		// Does nothing when GetInstance(false) returns null, and then the list is left unchanged.
		if( m_bindCpkList!=null && AdxFileManager.GetInstance(false)!=null )
		{
			foreach( CpkVersion cpk in m_bindCpkList )
			{
				AdxFileManager.GetInstance().UnblindCpk( cpk.cpk_file_name );
			}

			m_bindCpkList.Clear();
		}
	}

	void OnDestroy()
	{
		UnbindCpk();
	}
}
