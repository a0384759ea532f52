/*
 * Turns a book DTO into a flat list of ScriptureEntity records, one per verse in order, each
 * repeating the book number and name so every record stands alone; a book with no verses gives an
 * empty list.
 */
using System;
using System.Collections.Generic;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
    internal class BibleBookDTOConverter
    {
        public static List<ScriptureEntity> ToScriptureEntityList(BibleBookDTO bibleBook)
        {
            List<ScriptureEntity> list = new List<ScriptureEntity>();
            ScriptureEntity item;

            foreach (BibleVerseDTO verse in bibleBook.Verses)
            {
                // A verse DTO may span several verses: Verse becomes the start and LastVerse the
                // end of the range.
                item = new ScriptureEntity
                {
                    BookNumber = bibleBook.BookNum,
                    BookName = bibleBook.BookName,
                    VerseText = verse.Text,
                    StartingVerseNumber = verse.Verse,
                    EndingVerseNumber = verse.LastVerse,
                    ChapterNumber = verse.Chapter
                };
                // AddRange appends to the list the new entity already holds rather than replacing
                // it.
                item.VerseIds.AddRange(verse.VerseIds);
                list.Add(item);
            }

            return list;
        }

    }
}
