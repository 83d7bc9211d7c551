/*
 * Exception type that passes only a message to the base Exception.
 */
using System;

public class SqliteException : Exception {
    public SqliteException(string message) : base(message) { }
}
