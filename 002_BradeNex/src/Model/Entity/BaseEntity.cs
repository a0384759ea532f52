/*
 * Gives every entity two abstract methods: GetDocument builds a Lucene Document and SetDocument
 * reads one back. It also provides helpers that add or read one stored field by name. Text fields
 * are analyzed for full-text search, string fields are indexed as one exact token, and int and
 * long fields are numeric. All of them are stored, so their values can be read back. Subclasses
 * call the Add helpers in GetDocument and the Get helpers in SetDocument with the same field
 * names, so a name changed on one side must change on the other.
 */
using Lucene.Net.Documents;
using Lucene.Net.Index;

namespace BradeNex.Model.Entity
{
    abstract class BaseEntity
    {
        public abstract Document GetDocument();
        public abstract void SetDocument(Document document);

        protected string GetTextValue(Document doc, string name)
        {
            // Document.Get returns the stored text of the first field with this name, or null when
            // the document has none.
            return doc.Get(name);
        }

        protected void AddTextValue(Document doc, string name, string value)
        {
            doc.Add(new TextField(name, value, Field.Store.YES));
        }

        /// <summary>
        /// Reads exactly as GetTextValue does; the field kind only matters when writing.
        /// </summary>
        protected string GetStringValue(Document doc, string name)
        {
            return doc.Get(name);
        }

        protected void AddStringValue(Document doc, string name, string value)
        {
            doc.Add(new StringField(name, value, Field.Store.YES));
        }

        protected int GetIntValue(Document doc, string name)
        {
            // A field that exists but holds no Int32 value yields 0; the name itself must be
            // present in the document, since GetField's result is used directly.
            var v = doc.GetField(name).GetInt32Value();

            if (v.HasValue == false)
                return 0;

            return v.Value;
        }

        protected void AddIntValue(Document doc, string name, int value)
        {
            doc.Add(new Int32Field(name, value, Field.Store.YES));
        }

        protected long GetLongValue(Document doc, string name)
        {
            var v = doc.GetField(name).GetInt64Value();

            if (v.HasValue == false)
                return 0;

            return v.Value;
        }

        protected void AddLongValue(Document doc, string name, long value)
        {
            doc.Add(new Int64Field(name, value, Field.Store.YES));
        }
    }
}
