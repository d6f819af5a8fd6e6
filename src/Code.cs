/*
 * Turns a string into hex text and back using a shift that depends on position: the n-th
 * character, counting from 1, has n added to its code before being written as hex, and decoding
 * subtracts the same n. GetRefCode reads exactly two hex digits per character.
 */
using System.Globalization;
using System.Text;

namespace ObreLia
{
    /// <summary>
    /// エンコード/デコード用クラスです
    /// </summary>
    public class Code
    {
        /// <summary>
        /// 16進数でエンコードした値を返します
        /// </summary>
        /// <param name="value">エンコード対象値</param>
        /// <returns>16進数エンコード結果</returns>
        public string SetRefCode(string value)
        {
            //文字単位は文字の並びを取得する
            TextElementEnumerator ee = StringInfo.GetTextElementEnumerator(value);

            StringBuilder sb = new StringBuilder();
            sb.Capacity = value.Length * 2;

            //エンコード用１バイトACII文字の扱いフラグ
            int add = 1;

            //エンコード                                        
            while (ee.MoveNext())
            {
                // Example: "AB" gives 'A' 65+1 = 66, written as "42", and 'B' 66+2 = 68, written
                // as "44", so the result is "4244".
                int i = System.Convert.ToChar(ee.Current) + add;
                sb.Append(i.ToString("X2"));
                add++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// 16進数でエンコードされている値をデコードして返します
        /// </summary>
        /// <param name="value">エンコード済みデコード対象値</param>
        /// <returns>16進数デコード結果</returns>
        public string GetRefCode(string value)
        {
            int valueCount = value.Length;

            // Rejects empty input and odd lengths, since each character takes exactly two hex
            // digits.
            if (valueCount == 0 || valueCount % 2 > 0)
            {
                throw new System.Exception("Length of characters is not divisible.");
            }

            valueCount = valueCount / 2;

            StringBuilder sb1 = new StringBuilder(2);
            StringBuilder sb2 = new StringBuilder(valueCount);
            int v = 0;
            int x = 0;

            //デコード
            for (int i = 1; i <= valueCount; i++)
            {
                sb1.Append(value[v++]);
                sb1.Append(value[v++]);

                // i counts from 1 like add in SetRefCode: "4244" decodes to 0x42−1 = 65 'A' and
                // 0x44−2 = 66 'B'.
                x = System.Convert.ToInt32(sb1.ToString(), 16) - i;

                sb2.Append(System.Convert.ToChar(x));
                sb1.Clear();
            }

            sb1 = null;

            return sb2.ToString();
        }
    }
}
