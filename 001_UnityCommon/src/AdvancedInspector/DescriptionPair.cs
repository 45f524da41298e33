/*
 * Wraps a value together with a Description so the value can be shown by name but compared by
 * value. GetDescription and GetDescriptions turn arbitrary items, or a whole list of them, into
 * such pairs. Two pairs are equal when their wrapped values are equal, whatever their descriptions
 * say.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace AdvancedInspector
{
    // Provides a simple way to describe an object either with its name or a description.
    public class DescriptionPair
    {
        private object value = null;
        private Description description = null;

        public DescriptionPair(object value, Description descriptor)
        {
            this.value = value;
            this.description = descriptor;
        }

        public DescriptionPair(object value, string name)
            : this(value, new Description(name, String.Empty))
        { }

        public DescriptionPair(object value, string name, string description)
            : this(value, new Description(name, description))
        { }

        public object Value
        {
            get { return value; }
        }

        public Description Description
        {
            get { return description; }
        }

        public static bool operator== (DescriptionPair a, DescriptionPair b)
        {
            // The same reference counts as equal before any null check, and that includes two
            // nulls.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // Casting to object keeps this null test from calling this operator again and
            // recursing.
            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator!= (DescriptionPair a, DescriptionPair b)
        {
            return !(a == b);
        }

        public override bool Equals (object obj)
        {
            DescriptionPair pair = obj as DescriptionPair;

            if (pair == null)
            {
                return false;
            }

            // Only the wrapped values are compared; the descriptions play no part.
            return object.Equals(this.Value, pair.Value);
        }

        public override int GetHashCode()
        {
            return value != null ? value.GetHashCode() : 0;
        }

        // Get a description from an item.
        public static DescriptionPair GetDescription (object item)
        {
            // An item that is already a pair is returned as it is, not wrapped a second time.
            if (item is DescriptionPair)
            {
                return item as DescriptionPair;
            }

            if (item != null)
            {
                return new DescriptionPair(item, new Description(item.ToString(), String.Empty));
            }

            // A null item becomes a pair with a null value labelled "None".
            return new DescriptionPair(null, new Description("None", String.Empty));
        }

        // Get a list of descriptions from items.
        public static IList<DescriptionPair> GetDescriptions (IList items)
        {
            List<DescriptionPair> descriptions = new List<DescriptionPair>();

            // One pair is made per item, in the list's order, so indices match the input.
            foreach (object item in items)
            {
                descriptions.Add(GetDescription(item));
            }

            return descriptions;
        }
    }
}
