using UnityEngine;

/// <summary>
/// A row of the repair confirmation: an item's name and its count before and after.
/// </summary>
public class CheckListItem : MonoBehaviour
{
	public UILabel m_nameLabel;
	public UILabel m_beforeLabel;
	public UILabel m_afterLabel;

	public string ItemName {
		set { m_nameLabel.text = value; }
	}

	public int BeforeNum {
		set { m_beforeLabel.text = value.ToString(); }
	}

	public int AfterNum {
		set { m_afterLabel.text = value.ToString(); }
	}

	/// <summary>
	/// Dragging the row drags this list.
	/// </summary>
	public UIScrollView ScrollView {
		set {
			UIDragScrollView drag = GetComponent<UIDragScrollView>();
			if (drag == null) {
				drag = gameObject.AddComponent<UIDragScrollView>();
			}
			drag.scrollView = value;
		}
	}
}
