using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Sirenix.OdinInspector;
using System.Runtime.Serialization;

namespace UnityCommon {

	// ------------------------------------------------------------------------

	public class DeepObjectCompare
	{
		//-------------------------------
		private int deepCompare( string header, object ob1, object ob2, Type compareType=null)
		{
			//-------------------------------
			if (ob1 == ob2)	// Just a memory check - if it things they are the same, id est, the same pointer
			{
				// Same reference, or both null: no difference.
				return 0;
			}
			// Exactly one side null counts as one difference.
			if (ob1 == null || ob2 == null)
			{
				return 1;
			}

			//-------------------------------
			if (ob1.GetType() != ob2.GetType())
			{
				// Different runtime types count as one difference; fields are not compared.
				return 1;
			}
			// Alright - we slip and slide - we now must have the same reflected type

			//-------------------------------
			if (ob1.GetType().IsValueType)
			{
				// Value types (including boxed structs) use Equals and count at most one
				// difference, without walking their fields.
				if (ob1.Equals(ob2))
				{
					return 0;
				}
				return 1;
			}

			//-------------------------------
			// We have been here before on this run of the algorithm...
			if (visited.ContainsKey(ob1))
			{
				// visited maps each ob1 already entered to the ob2 it was paired with, so cycles
				// end here; meeting ob1 again paired with a different object counts as one
				// difference.
				if (visited[ob1] != ob2)
				{
					return 1;
				}
				return 0;
			}
			visited[ob1] = ob2;


			//-------------------------------
			// Get all the fields that exist for this bloated class
			// Unleash the kraken!
			int count = 0;
			// compareType lets a caller restrict the walk to the fields of a base type; recursive
			// calls pass null and use the runtime type.
			if (compareType == null)
			{
				compareType = ob1.GetType();
			}


			foreach (FieldInfo field in getAllFields(compareType))
			{
				// counter totals fields visited across the whole run and is reset only by compare.
				counter++;
				//-------------------------------
				// compare the fields
				if (typeof( IEnumerable).IsAssignableFrom( field.FieldType))
				{
					IEnumerable collection1 = field.GetValue(ob1) as IEnumerable;
					IEnumerable collection2 = field.GetValue(ob2) as IEnumerable;

					// One null collection against a non-null one counts as one difference; both
					// null counts none.
					if (collection1 == null || collection2 == null)
					{
						if (collection1 != collection2)
						{
							if (collection1 == null)
							{
								collection1 = "<NULL>";
							}
							if (collection2 == null)
							{
								collection2 = "<NULL>";
							}
							count++;
						}
					}
					else if (typeof( IDictionary).IsAssignableFrom( field.FieldType))		// it's a dictionary
					{
						IDictionary dict1 = collection1 as IDictionary;
						IDictionary dict2 = collection2 as IDictionary;
						// Only keys of the first dictionary are walked, so keys present only in
						// the second are not counted.
						var enta = dict1.GetEnumerator();

						while (enta.MoveNext())
						{
							object item1 = enta.Value;
							object item2 = null;
							if (dict2.Contains( enta.Key))
							{
								// The value is fetched through the generic indexer found on the
								// IDictionary`2 interface; a missing key leaves item2 null, which
								// deepCompare counts as one difference.
								Type dicType = field.GetValue( ob1).GetType().GetInterface( "IDictionary`2");
								MethodInfo mi = dicType.GetMethod( "get_Item");
								item2 = mi.Invoke( dict2, new[]{ enta.Key});
							}

							count += deepCompare( header+field.Name +".", item1, item2 );
						}

					}
					else
					{
						int cnt = 0;
						var enta = collection1.GetEnumerator();
						var entb = collection2.GetEnumerator();
						// Walks both sequences in step; elements are compared by position, so
						// reordered lists count as different.
						while (true)
						{
							bool first = enta.MoveNext();
							bool second = entb.MoveNext();
							if (first && second)
							{
								cnt++;
								count += deepCompare( header+field.Name +".", enta.Current, entb.Current);
							}
							else
							{
								// Unequal lengths add exactly one difference however many extra
								// elements there are; onesided only measures the surplus.
								if (first != second)
								{
									// the other side has elements to count
									int onesided = 0;
									while (first)
									{
										first = enta.MoveNext();
										onesided++;
									}
									while (second)
									{
										second = entb.MoveNext();
										onesided++;
									}
									count++;
								}
								break;
							}
						}
					}
					
				}
				else if (field.FieldType.IsClass)
				{
					// Class - use a recursive look up
					count += deepCompare( header+field.Name +".", field.GetValue(ob1), field.GetValue(ob2));
				}
				else if (field.FieldType.IsValueType)
				{
					// Boxed Equals on value fields, so a struct field differing in several members
					// still adds one.
					if (object.Equals(field.GetValue(ob1), field.GetValue(ob2)) == false)
					{
						count++;
					}
				}
				
			}	
			return count;
		}


		//-------------------------------
		// Hobble all the fields we compare over - even up the inheritance chain for a class
		IEnumerable<FieldInfo> getAllFields( Type t) 
		{
			while (t != null)
			{
				foreach (FieldInfo field in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) 
				{
					// GetFields also returns inherited fields; skipping them here keeps each field
					// from being yielded once per level of the hierarchy.
					if (field.DeclaringType != t)
						continue;

					// IsAssignableFrom is checked on the field type, so fields typed as these
					// Unity types or any base of them, such as object, are skipped too.
					if (field.FieldType.IsAssignableFrom( typeof( UnityEngine.GameObject)))	// Don't go into scene objects
						continue;
					if (field.FieldType.IsAssignableFrom( typeof( UnityEngine.Object)))	// Don't go into scene objects
						continue;
					if (field.FieldType.IsAssignableFrom( typeof( UnityEngine.Sprite)))	// Sprites will compare unequal!
						continue;

					if (field.FieldType.IsAssignableFrom( typeof( Sirenix.OdinInspector.ShowInInspectorAttribute)))
						continue;

					if (field.FieldType.IsAssignableFrom( typeof( UnityEngine.AudioClip)))
						continue;

					if (field.FieldType.Name == "FontProperties")
						continue;

					// so weird... comparing a field def against UnityEngine isnt's working
					if (field.FieldType.Namespace != null && field.FieldType.Namespace.Contains("UnityEngine"))
						continue;

					yield return field;
				}
				// Stops before UnityEngine.Object and its bases; BaseType of object is null, which
				// ends the loop after t has been tested.
				t = t.BaseType;
				if (t.IsAssignableFrom( typeof( UnityEngine.Object)))
					break;
			}
		}

		public void randomize( object ob1)
		{
			// ob1 must not be null.
			randomize( ob1, ob1.GetType(), null);
		}
		/// <summary>
		/// Fills value, string, collection and class fields of ob1 with random values, recursing
		/// into class fields; fields whose type is ignoreType or a base of it are left alone.
		/// </summary>
		public void randomize( object ob1, Type t, Type ignoreType)
		{
			filling.Add(t);
			foreach (FieldInfo field in getAllFields(t))
			{
				if (field.FieldType.IsValueType) {
					if (field.FieldType.IsAssignableFrom( typeof(int)))
					{
						// IsAssignableFrom on a value type matches only that exact type (or its
						// nullable forms), so enums and other structs are left untouched.
						field.SetValue( ob1, rand.Next());
					}
					else if (field.FieldType.IsAssignableFrom( typeof(byte)))
					{
						field.SetValue( ob1, (byte) rand.Next());
					}
					else if (field.FieldType.IsAssignableFrom( typeof(float)))
					{
						// rand.Next() is non-negative, so floats range from 0 up to about 0.1 *
						// int.MaxValue.
						field.SetValue( ob1, 0.1f * rand.Next());
					}
					else if (field.FieldType.IsAssignableFrom( typeof(bool)))
					{
						field.SetValue( ob1, (rand.Next() & 1) > 0);
					}
					else if (field.FieldType.IsAssignableFrom( typeof(String)))
					{
						field.SetValue( ob1, rand.Next().ToString());
					}
				} else if (field.FieldType.IsAssignableFrom( typeof(String))) {
					// string field created with a null value - so watch out
					field.SetValue( ob1, rand.Next().ToString());
				} else if (typeof( IEnumerable).IsAssignableFrom(field.FieldType))
				{
					// just create an empty length one - which means potential discrepany between
					// with the reference duplicate that has nothing set
					// watch for ref comparison efforts to not match !
					// An array gets an empty one; a type with no constructor to call, such as an
					// interface, keeps its value.
					if (field.FieldType.IsArray)
						field.SetValue( ob1, Array.CreateInstance(field.FieldType.GetElementType(), 0));
					else if (field.FieldType.GetConstructor(Type.EmptyTypes) != null)
						field.SetValue( ob1,
							System.Activator.CreateInstance(field.FieldType));
					// collectionMemberOne is never assigned, so new collections stay empty and are
					// not recursed into.
					object collectionMemberOne = null;

					if (typeof( IDictionary).IsAssignableFrom(field.FieldType))
					{
					}
					else if (typeof( IList).IsAssignableFrom(field.FieldType))
					{
					}

					if (collectionMemberOne != null)
					{
						randomize( collectionMemberOne, collectionMemberOne.GetType(), ignoreType);
					}
				} else if (field.FieldType.IsClass) {
					//watch for ignore types
					if (ignoreType != null)
					{
						// dealing with base class definitions and derived options
						if (field.FieldType.IsAssignableFrom( ignoreType))
						{
							continue;
						}
					}

					// not allowed to store null references? null init the field?
					if (field.GetValue( ob1) == null)
					{
						// A type already being filled further up stays null, so a field of its own
						// type, such as a linked node, does not make new instances without end.
						if (filling.Contains(field.FieldType))
							continue;
						//non standard - use un serialized approach:
						field.SetValue( ob1, FormatterServices.GetUninitializedObject(field.FieldType));
					}
					randomize( field.GetValue( ob1), field.FieldType, ignoreType);
				}
			}
			filling.RemoveAt(filling.Count - 1);
		}

		public void compare( string message, object p1, object p2, Type t =null)
		{
			if (t == null)
			{
				// p1 must not be null; t defaults to p1's runtime type.
				t = p1.GetType();
			}
			counter = 0;
			// visited is fresh per call so pairings from an earlier comparison do not leak in.
			visited = new Dictionary<object, object>();
			int count = deepCompare( p1.GetType().Name + ":", p1, p2, t);
			// The differences are reported in the log, the only way the caller learns of them.
			if (count > 0)
			{
				UnityEngine.Debug.LogWarning(message + ": " + count + " difference(s)");
			}
			visited = null;
		}
		int counter;
		//-------------------------------
		Dictionary<object, object> visited;
		Random rand = new Random();
		// The types randomize is filling, outermost first.
		List<Type> filling = new List<Type>();
	}
}
