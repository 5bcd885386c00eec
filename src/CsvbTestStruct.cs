/*
 * Declares a plain record whose fields are laid out in declaration order with 4-byte packing, so
 * one instance maps onto a fixed-size binary block of integers, floats and two inline strings.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public class CsvbTestStruct
{
	public Int32 m_no;
	
	/// <summary>
	/// ByValTStr with SizeConst 4 stores the string inline in a 4-character buffer, so at most
	/// three characters plus the terminating null fit when marshalled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
	public string m_name;
	
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
	public string m_code;
	
	public float m_fov;
	
	public float m_unit_center_offset_y;
	
	public float m_unit_shoulder_height;
	
	public float m_loc_it_coeff;
	
	public float m_pitch_max;
	
	public float m_jump_float_y;
	
	public Int32 m_delay_enable;
	
	public float m_delay_spdmin;
	
	public float m_delay_lenmin;
	
	public float m_delay_lenmax;
	
	public float m_ctrl_spd_pitch;
	
	public float m_ctrl_spd_yaw;
	
	public float m_pitch_limit_up;
	
	public float m_pitch_limit_over;
	
	public float m_aim_spd_pitch;
	
	public float m_aim_spd_yaw;
	
	public float m_aim_limit_up;
	
	public float m_aim_limit_over;
	
	public float m_aim_fov;
	
	public float m_bst_delay;
	
	public float m_mlc_add_dist;
	
	public float m_mlc_coeff;
}
