/*
 * Formats labels such as "John 3:16-20,22" from verse spans. The spans are sorted and joined into
 * runs of back-to-back verses. Each run is written as one number, a pair or a dash range, and the
 * runs are separated by commas.
 */
using BradeNex.Model.Entity;
using System.Text;

namespace BradeNex.Utilities
{
    internal class CrossReferenceHelper
    {
        /// <summary>
        /// At least one scripture is needed; with none, reading the first list element throws.
        /// </summary>
        public static string BuildScriptureReference(string bookName, int chapter, IEnumerable<ScriptureEntity> scriptures)
        {
            return $"{bookName} {chapter}:{BuildReferenceText(scriptures)}";
        }

        public static string BuildScriptureReference(string bookName, int chapter, ScriptureEntity scripture)
        {
            var scriptures = new List<ScriptureEntity>();
            scriptures.Add(scripture);
            return $"{bookName} {chapter}:{BuildReferenceText(scriptures)}";
        }

        private static string BuildReferenceText(IEnumerable<ScriptureEntity> scriptures)
        {
            var scriptureList = new List<ScriptureEntity>(scriptures);
            // Sorting a copy leaves the caller's sequence in its original order.
            scriptureList.Sort((x, y) => x.StartingVerseNumber - y.StartingVerseNumber);

            var rangeList = new List<Range>();
            rangeList.Add(new Range(scriptureList[0].StartingVerseNumber, scriptureList[0].EndingVerseNumber));
            var index = 0;
            for (var i = 1; i < scriptureList.Count; i++)
            {
                // A span joins the current run only if it starts one past the run's end; spans 16,
                // 17, 18-20 and 22 give the runs 16-20 and 22.
                if (scriptureList[i].StartingVerseNumber == rangeList[index].EndingVerse + 1)
                {
                    rangeList[index].EndingVerse = scriptureList[i].EndingVerseNumber;
                }
                else
                {
                    rangeList.Add(new Range(scriptureList[i].StartingVerseNumber, scriptureList[i].EndingVerseNumber));
                    index += 1;
                }
            }

            var strings = new List<string>();
            rangeList.ForEach(range =>
            {
                strings.Add(VerseNumbering(range.StartingVerse, range.EndingVerse));
            });

            return new StringBuilder().AppendJoin(',', strings).ToString();
        }

        /// <summary>
        /// Two neighbouring verses print as "5,6"; three or more print as "5-7".
        /// </summary>
        private static string VerseNumbering(int startingNum, int endingNum)
        {
            if (startingNum == endingNum)
            {
                return $"{startingNum}";
            }
            else
            if (startingNum == endingNum - 1)
            {
                return $"{startingNum},{endingNum}";
            }
            else
            {
                return $"{startingNum}-{endingNum}";
            }
        }

        /// <summary>
        /// Mutable so a run can be extended in place.
        /// </summary>
        private class Range
        {
            public Range(int startingVerse, int endingVerse)
            {
                StartingVerse = startingVerse;
                EndingVerse = endingVerse;
            }
            public int StartingVerse { get; set; }
            public int EndingVerse { get; set; }
        }
    }
}
