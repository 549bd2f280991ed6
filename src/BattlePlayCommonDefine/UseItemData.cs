using System;

namespace BattlePlayCommonDefine
{
    /// <summary>
    /// An item the party may use during a stage, with how many uses are left.
    /// </summary>
    public class UseItemData
    {
        public ItemInfoTabData itemInfoTabData;
        public bool checkEquip = true;
        public event Action<int> OnCanUseNumChanged;

        private int _canUseNum;
        public int canUseNum
        {
            get { return _canUseNum; }
            set
            {
                _canUseNum = value;
                if (OnCanUseNumChanged != null) OnCanUseNumChanged(value);
            }
        }
    }
}
