/*
 * Compares two ListView items by the text of one column, either as strings or as 64-bit integers,
 * so it can serve as a ListView's item sorter. Setting Column to the column already in use toggles
 * between ascending and descending, so setting the same column twice in a row flips the order.
 * ColumnModes can give each column its own mode, and Mode applies to columns it does not cover.
 */
using System.Collections;
using System.Windows.Forms;

namespace ObreLia
{
    /// <summary>
    /// ListViewのSORTが行われたときのイベント
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        // プロパティ
        //  ソートする列、または大きさを比較する列
        private int _column;

        public int Column
        {
            get { return _column; }
            set
            {
                // A repeated column leaves None unchanged, and a new column keeps the current
                // order.
                if (_column == value)
                {
                    // 同じ列なら、ソート順序をかえる
                    if (_order == SortOrder.Ascending)
                    {
                        _order = SortOrder.Descending;
                    }
                    else if (_order == SortOrder.Descending)
                    {
                        _order = SortOrder.Ascending;
                    }
                }
                _column = value;
            }
        }

        //  sort order
        private SortOrder _order;

        public SortOrder Order
        {
            get { return _order; }
            set { _order = value; }
        }

        //  ソートする列の型
        private ComparerMode _mode;

        public ComparerMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        private ComparerMode[] _columnModes;

        /// <summary>
        /// Per-column modes: Compare uses the entry for the sorted column when there is one, else Mode.
        /// </summary>
        public ComparerMode[] ColumnModes
        {
            set { _columnModes = value; }
        }
        //     定数
        /// 日本語の文字コード順に比較する
        public enum ComparerMode : int { String, Integer };

        // 初期化メソッド
        public ListViewItemComparer(int col, SortOrder ord, ComparerMode cmod)
        {
            _column = col;
            _order = ord;
            _mode = cmod;
        }

        public ListViewItemComparer()
        {
            _column = 0;
            _order = SortOrder.Ascending;
            _mode = ComparerMode.String;
        }

        // インターフェイスのメソッド
        public int Compare(object x, object y)
        {
            long result = 0;
            // Both arguments must be ListViewItems that have a subitem at _column; otherwise the
            // casts or the SubItems indexer throw.
            ListViewItem itemx = (ListViewItem)x;
            ListViewItem itemy = (ListViewItem)y;

            // Example: with ColumnModes of length 2 and Column set to 3, Mode is used.
            switch (_columnModes != null && _column < _columnModes.Length ? _columnModes[_column] : _mode)
            {
                case ComparerMode.Integer:
                    // 整数値比較
                    try
                    {
                        // Numbers compare by value, so "9" comes before "10", while the string
                        // fallback compares the texts as strings.
                        result = System.Int64.Parse(itemx.SubItems[_column].Text).CompareTo(System.Int64.Parse(itemy.SubItems[_column].Text));
                    }
                    catch
                    {
                        // 整数にできない場合は文字列比較
                        result = System.String.Compare(itemx.SubItems[_column].Text, itemy.SubItems[_column].Text);
                    }
                    break;
                default:
                    // BCLの文字列比較メソッド（日本語では文字コード順）
                    result = System.String.Compare(itemx.SubItems[_column].Text, itemy.SubItems[_column].Text);
                    break;
            }
            // Because result is a long, negating any int comparison result cannot overflow;
            // Math.Sign then reduces it to −1, 0 or 1, and the None order makes every pair compare
            // equal.
            if (_order == SortOrder.Descending)
            {
                result = -result;
            }
            else
            {
                if (_order == SortOrder.None)
                {
                    result = 0;
                }
            }
            return System.Math.Sign(result);
        }
    }
}
