// Stand-in for CRI ADX2 (CriAtom, CriAtomSource, CriAtomEx, CriAtomExAcb, CriAtomExPlayback, CriFsBinder): sound as a silent device; cue sheets register by name, playbacks run over the cue's length in game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CriWare
{
	// The registered cue sheets and category volumes (CRI's atom library state).
	internal static class Library
	{
		internal static Dictionary<string, CriAtomCueSheet> Sheets = new Dictionary<string, CriAtomCueSheet>();
		internal static Dictionary<string, float> CategoryVolumes = new Dictionary<string, float>();
	}
}

public class CriFsBinder { }

public static class CriAtomEx
{
	public struct CueInfo
	{
		public string name;
		public long length;    // milliseconds; negative for a looping cue
	}
}

// A cue sheet's cues: there are no ACB files here; the list comes from Resources "CueSheets/<sheet>" (lines "cue,lengthMs") when present.
public class CriAtomExAcb
{
	List<CriAtomEx.CueInfo> m_cues = new List<CriAtomEx.CueInfo>();

	internal CriAtomExAcb(string sheetName)
	{
		TextAsset list = Resources.Load<TextAsset>("CueSheets/" + sheetName);
		if (list == null) return;
		foreach (string line in list.text.Split('\n')) {
			string[] cols = line.Trim().Split(',', '\t');
			long length;
			if (cols.Length >= 2 && long.TryParse(cols[1].Trim(), out length))
				m_cues.Add(new CriAtomEx.CueInfo { name = cols[0].Trim(), length = length });
		}
	}

	public CriAtomEx.CueInfo[] GetCueInfoList() { return m_cues.ToArray(); }

	public bool GetCueInfo(string name, out CriAtomEx.CueInfo info)
	{
		int i = m_cues.FindIndex(c => c.name == name);
		info = i >= 0 ? m_cues[i] : default(CriAtomEx.CueInfo);
		return i >= 0;
	}
}

public class CriAtomCueSheet
{
	internal CriAtomExAcb acb;
}

public class CriAtom : MonoBehaviour
{
	public void AddCueSheetInternal(string name, string acbFile, string awbFile, CriFsBinder binder)
	{
		CriWare.Library.Sheets[name] = new CriAtomCueSheet { acb = new CriAtomExAcb(name) };
	}
	public void RemoveCueSheetInternal(string name) { CriWare.Library.Sheets.Remove(name); }
	public CriAtomCueSheet GetCueSheetInternal(string name) { return GetCueSheet(name); }

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		CriAtomCueSheet sheet;
		return name != null && CriWare.Library.Sheets.TryGetValue(name, out sheet) ? sheet : null;
	}
	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomCueSheet sheet = GetCueSheet(cueSheetName);
		return sheet != null ? sheet.acb : null;
	}
	public static void SetCategoryVolume(string name, float volume) { CriWare.Library.CategoryVolumes[name] = volume; }
}

public struct CriAtomExPlayback
{
	public enum Status { Prep, Playing, Removed }

	// One sounding cue: preparing in the frame it starts, playing until its length has passed (paused time not counted), then removed.
	internal class Voice
	{
		internal bool stopped;
		readonly long m_length;
		float m_elapsed, m_since = Time.time;
		bool m_paused;
		internal Voice(long length) { m_length = length; }
		float Elapsed { get { return m_paused ? m_elapsed : m_elapsed + (Time.time - m_since); } }
		internal void Pause(bool sw)
		{
			if (sw == m_paused) return;
			m_elapsed = Elapsed;
			m_since = Time.time;
			m_paused = sw;
		}
		internal Status Now
		{
			get {
				float e = Elapsed;
				if (stopped || (m_length >= 0 && e > 0f && e * 1000f >= m_length)) return Status.Removed;
				return e > 0f ? Status.Playing : Status.Prep;
			}
		}
	}

	internal Voice m_voice;

	public Status GetStatus() { return m_voice == null ? Status.Removed : m_voice.Now; }
	public void Stop() { if (m_voice != null) m_voice.stopped = true; }
}

public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	public string cueSheet = "";
	public string cueName = "";
	public float volume = 1f;
	List<CriAtomExPlayback.Voice> m_voices = new List<CriAtomExPlayback.Voice>();

	// The source reports its latest playback.
	public Status status
	{
		get {
			if (m_voices.Count == 0) return Status.Stop;
			CriAtomExPlayback.Voice last = m_voices[m_voices.Count - 1];
			switch (last.Now) {
				case CriAtomExPlayback.Status.Prep: return Status.Prep;
				case CriAtomExPlayback.Status.Playing: return Status.Playing;
				default: return last.stopped ? Status.Stop : Status.PlayEnd;
			}
		}
	}

	public CriAtomExPlayback Play() { return Play(cueName); }

	public CriAtomExPlayback Play(string cueName)
	{
		CriAtomEx.CueInfo info;
		CriAtomExAcb acb = CriAtom.GetAcb(cueSheet);
		long length = acb != null && acb.GetCueInfo(cueName, out info) ? info.length : 0;
		m_voices.RemoveAll(v => v.Now == CriAtomExPlayback.Status.Removed);
		CriAtomExPlayback.Voice voice = new CriAtomExPlayback.Voice(length);
		m_voices.Add(voice);
		return new CriAtomExPlayback { m_voice = voice };
	}

	public void Stop() { foreach (CriAtomExPlayback.Voice v in m_voices) v.stopped = true; }
	public void Pause(bool sw) { foreach (CriAtomExPlayback.Voice v in m_voices) v.Pause(sw); }
}
