/*
 * Shows one numeric field of another component in the sibling UILabel and refreshes the text every
 * frame. Start looks the field up once by reflection.
 */
using UnityEngine;
using System.Reflection;

[RequireComponent(typeof(UILabel))]
public class AutoLabel : MonoBehaviour
{
	public MonoBehaviour	m_class;	// 表示したい変数が入っているメンバ
	public string	m_fieldName;	// 表示したい変数名

	FieldInfo		m_fieldInfo = null;
	UILabel			m_label = null;

	void Start()
	{
		m_fieldInfo = null;

		if ( string.IsNullOrEmpty(m_fieldName) )
			{ return; }
			
		if ( m_class==null )
			{ return; }


		System.Type	type	= m_class.GetType();
		
		// Only public instance fields declared on m_class's own runtime type are searched, so an
		// inherited field is never found.
		const BindingFlags flag	
			= BindingFlags.DeclaredOnly
			| BindingFlags.Instance	// インスタンスフィールドを対象にする
			| BindingFlags.Public;
		FieldInfo[] fieldInfo	= type.GetFields(flag);
		
		foreach (FieldInfo nowFieldInfo in fieldInfo)
		{
			if ( nowFieldInfo.Name != m_fieldName )
				{ continue; }
			
			m_fieldInfo	= nowFieldInfo;
			break;
		}

		m_label	= transform.GetComponent<UILabel>();
	}	

	void Update()
	{
		if ( m_fieldInfo == null )
			{ return; }
			
		if ( m_label == null )
			{ return; }
		
		// The value is unboxed straight to float, so the field must be declared float.
		float value	= (float)m_fieldInfo.GetValue( m_class );
		m_label.text	= value.ToString();
	}
}
