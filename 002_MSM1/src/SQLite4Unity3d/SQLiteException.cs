/*
 * Defines exceptions that carry the SQLite result code. They are built through static New
 * factories because the constructors are protected. The not-null variant can also report which
 * mapped columns held null on the object being written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace SQLite4Unity3d
{
    public class SQLiteException : Exception
    {
        public SQLite3.Result Result { get; private set; }

        protected SQLiteException (SQLite3.Result r,string message) : base(message)
        {
            Result = r;
        }
        
        public static SQLiteException New (SQLite3.Result r, string message)
        {
            return new SQLiteException (r, message);
        }
    }

    public class NotNullConstraintViolationException : SQLiteException
    {
        /// <summary>
        /// Stays null unless both a mapping and an object were supplied.
        /// </summary>
        public IEnumerable<TableMapping.Column> Columns { get; protected set; }

        protected NotNullConstraintViolationException (SQLite3.Result r, string message)
            : this (r, message, null, null)
        {
        }

        protected NotNullConstraintViolationException (SQLite3.Result r, string message, TableMapping mapping, object obj)		
            : base (r, message)
        {
            if (mapping != null && obj != null) {
                // The LINQ query is deferred: columns are tested when Columns is enumerated,
                // reading obj's values at that moment rather than at construction.
                this.Columns = from c in mapping.Columns
                    where !c.IsNullable && c.GetValue(obj) == null
                        select c;
            }
        }
    
        /// <summary>
        /// new hides the base factory, so calling New on this type returns the derived exception.
        /// </summary>
        public static new NotNullConstraintViolationException New (SQLite3.Result r, string message)
        {
            return new NotNullConstraintViolationException (r, message);
        }

        public static NotNullConstraintViolationException New (SQLite3.Result r, string message, TableMapping mapping, object obj)
        {
            return new NotNullConstraintViolationException (r, message, mapping, obj);
        }

        public static NotNullConstraintViolationException New (SQLiteException exception, TableMapping mapping, object obj)
        {
            // Copies the code and message of an existing exception while adding the column
            // details.
            return new NotNullConstraintViolationException (exception.Result, exception.Message, mapping, obj);
        }		
    }
}
