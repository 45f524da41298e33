/*
 * A two-value holder with first and second properties, plus a subclass whose Sort_pair_comparable
 * comparer orders pairs by second alone. The comparer can be used wherever a Comparer is expected,
 * such as List.Sort.
 */
using System;
using System.Collections.Generic;

namespace std
{

    public class pair <T,U> 
    {
        private T _first;
        private U _second;

        public pair()
        {
            this.first = default(T);
            this.second = default(U);
        }
        public pair (T first, U second )
        {
            _first = first;
            _second = second;
        }

        /// <summary>
        /// Static, so they report the type arguments without needing an instance.
        /// </summary>
        public static Type first_type {get { return typeof(T); } }
        public static Type second_type{get { return typeof(U); } }

        public T first { get{ return _first; } set{_first=value;} } 
        public U second { get{ return _second; } set{_second=value;} } 

        public override string ToString()
        {
            return first + ", " + second;
        }   
        
    }

    /// <summary>
    /// Pair with comparable second 
    /// </summary>
    public class pair_comparable<T,U> : pair<T,U> where U : System.IComparable
    {
        public pair_comparable()
        {
        }

        public pair_comparable (T first, U second ) : base(first,second)
        {
        }


        public class Sort_pair_comparable : Comparer<pair_comparable<T,U>>
        {
            public Sort_pair_comparable()
            {
            }

            public override int Compare(pair_comparable<T,U> a, pair_comparable<T,U> b)
            {
                // first is ignored, so pairs with equal second compare as equal; sorting seconds
                // 3,1,2 gives 1,2,3.
                return a.second.CompareTo(b.second);

            }
        }

    }


}
