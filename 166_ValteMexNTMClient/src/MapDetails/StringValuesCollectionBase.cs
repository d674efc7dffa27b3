/*
 * Lets a list be edited in a property grid as if each element were a property. GetProperties
 * builds a fresh descriptor per element from the current Count, using
 * CustomCollectionPropertyDescriptor<T>, so added or removed items show up the next time the grid
 * asks. The other members return the standard TypeDescriptor answers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ValteMex.NTM.Client.MapDetails
{
    public class StringValuesCollectionBase<T> : List<T>, ICustomTypeDescriptor, IStringValuesCollectionBase
    {
        /// <summary>
        /// Passing true makes TypeDescriptor skip this object's own custom descriptor, which keeps
        /// these calls from coming back into this class.
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// The element descriptors read from the list itself, so the list owns every property.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// The attribute filter is ignored and every element is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            var newColl = new PropertyDescriptorCollection(null);
            for (var i = 0; i < Count; i++)
                newColl.Add(new CustomCollectionPropertyDescriptor<T>(this, i));

            return newColl;
        }

        /// <summary>
        /// Joins each element's ToString with commas; an empty list gives an empty string.
        /// </summary>
        public string GetDescription()
        {
            return string.Join(", ", ToArray());
        }
    }
}
