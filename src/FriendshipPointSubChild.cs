/*
 * Holds the two labels of one friendship tier row.
 */
using UnityEngine;

public class FriendshipPointSubChild : MonoBehaviour
{
    public UILabel NumLbl;
    public UILabel PercentLbl;
}
