using System.Collections.Generic;

namespace WellaNor
{
    /// <summary>
    /// コントロールキューのアイテム比較クラス（コードと全パラメータが同じなら同一情報）
    /// </summary>
    public class CtrlQueItemComparer : IEqualityComparer<CtrlQueItem>
    {
        public bool Equals(CtrlQueItem x, CtrlQueItem y)
        {
            if (x == null || y == null)
            {
                return x == y;
            }
            return x.ContCode == y.ContCode
                && x.IntParam1 == y.IntParam1
                && x.IntParam2 == y.IntParam2
                && x.IntParam3 == y.IntParam3
                && x.StrParam1 == y.StrParam1
                && x.StrParam2 == y.StrParam2
                && x.StrParam3 == y.StrParam3;
        }

        public int GetHashCode(CtrlQueItem obj)
        {
            return obj.ContCode.GetHashCode();
        }
    }
}
