/*
 * Presents one element of a StringValuesCollectionBase as a read-only property-grid row named "#"
 * plus its index, with an empty display name and the element's text as its description. Reset and
 * set do nothing, and the value is never serialized. CustomCollectionEditor turns off the editing
 * UI for such values.
 */
using System.ComponentModel;

namespace ValteMex.NTM.Client.MapDetails
{
    public class CustomCollectionPropertyDescriptor<T> : PropertyDescriptor
    {
        private StringValuesCollectionBase<T> collection;
        /// <summary>
        /// Set from idx by the constructor; it must be a valid index, since every member reads
        /// collection[index].
        /// </summary>
        private int index = -1;

        public CustomCollectionPropertyDescriptor(StringValuesCollectionBase<T> coll, int idx)
            : base("#" + idx.ToString(), null)
        {
            collection = coll;
            index = idx;
        }

        public override AttributeCollection Attributes
        {
            // A new empty attribute set on each call, so no category, editor or browsable
            // attribute applies to the row.
            get { return new AttributeCollection(null); }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override System.Type ComponentType
        {
            get { return collection.GetType(); }
        }

        public override string DisplayName
        {
            get { return string.Empty; }
        }

        public override string Description
        {
            get
            {
                if (collection[index] == null)
                    return string.Empty;
                else
                    return collection[index].ToString();
            }
        }
        public override object GetValue(object component)
        {
            return collection[index];
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "#" + index.ToString(); }
        }

        public override System.Type PropertyType
        {
            get
            {
                // A null element reports this descriptor's own type as the property type.
                if (collection[index] == null)
                    return this.GetType();
                else
                    return collection[index].GetType();
            }
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override void SetValue(object component, object value)
        {
        }
    }

    public class CustomCollectionEditor : System.Drawing.Design.UITypeEditor
    {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // None means the grid shows no drop-down or dialog button for the value.
            return System.Drawing.Design.UITypeEditorEditStyle.None;
        }
    }
}
