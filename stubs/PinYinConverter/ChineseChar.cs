// Stand-in for Microsoft's PinYinConverter (ChineseChar): a Chinese character's pinyin readings, written "ZHONG1",
// read through ICU4N's Han-Latin transliteration, which gives one reading a character.
using System;
using System.Collections.ObjectModel;
using ICU4N.Globalization;
using ICU4N.Text;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        static readonly Transliterator s_HanToPinyin = Transliterator.GetInstance("Han-Latin; Latin-NumericPinyin; Upper");

        readonly ReadOnlyCollection<string> m_Pinyins;

        /// <summary>Throws NotSupportedException for a character that is not Chinese or has no reading.</summary>
        public ChineseChar(char ch)
        {
            if (UScript.GetScript(ch) != UScript.Han)
            {
                throw new NotSupportedException("Not a Chinese character: " + ch);
            }
            string pinyin = s_HanToPinyin.Transliterate(ch.ToString());
            // The neutral tone carries no number in ICU; the converter numbers it 5.
            if (pinyin.Length > 0 && !char.IsDigit(pinyin[pinyin.Length - 1]))
            {
                pinyin += "5";
            }
            for (int i = 0; i < pinyin.Length - 1; i++)
            {
                if (pinyin[i] < 'A' || pinyin[i] > 'Z')
                {
                    throw new NotSupportedException("No pinyin for: " + ch);
                }
            }
            m_Pinyins = new ReadOnlyCollection<string>(new[] { pinyin });
        }

        public ReadOnlyCollection<string> Pinyins
        {
            get { return m_Pinyins; }
        }

        public short PinyinCount
        {
            get { return (short)m_Pinyins.Count; }
        }
    }
}
