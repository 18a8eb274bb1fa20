/*
 * Base for repositories kept in one SQLite file. Subclasses supply the schema script and a set of
 * existence checks; the base opens one shared connection, validates or rebuilds the file and moves
 * bad files aside. The expected order is to set _fileName, call EnsureDatabaseExists, then
 * EnsureConnection. A failed check or SQLite error during validation backs the file up to .bak,
 * and the schema is then recreated from scratch in a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

using SyreVan.IO;

namespace SyreVan.Text.Phrases
{
    public abstract class SQLLiteRepository : IDisposable
    {
        protected SQLiteConnection _connection;
        protected string _fileName;

        protected abstract IEnumerable<string> GetCreateDatabaseSQLQueries();
        protected abstract IEnumerable<string> GetIntegrityCheckQueries();

        /// <summary>
        /// A path starting with two backslashes gets two more prepended, so it begins with four.
        /// Only the connection string uses this form; the File and CreateFile calls use _fileName
        /// directly.
        /// </summary>
        protected string UncSafeFileName => _fileName.StartsWith(@"\\") ? @"\\" + _fileName : _fileName;

        protected void EnsureConnection()
        {
            // An open connection is reused, so callers may call this again after
            // EnsureDatabaseExists.
            if (_connection != null) return;
            _connection = CreateSQLiteConnection(UncSafeFileName);
            _connection.Open();
        }

        protected bool EnsureDatabaseExists()
        {
            // A missing file is never checked. A failed check has already closed the connection
            // and moved the file, so the code below creates a new file and opens a fresh
            // connection.
            if (File.Exists(_fileName) && CheckIntegrity()) return true;

            SQLiteConnection.CreateFile(_fileName);
            EnsureConnection();

            // The schema is built in one transaction, so a failing statement leaves no partial
            // tables committed.
            using (var transaction = _connection.BeginTransaction())
            {
                foreach (var query in GetCreateDatabaseSQLQueries())
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.ExecuteNonQuery();
                    }

                }
                transaction.Commit();
            }
            // False tells the caller that a new, empty database was created.
            return false;
        }


        protected void BackupFile()
        {
            CloseConnection();
            string backupName = _fileName + ".bak";
            try
            {
                // A zero-length file is deleted instead of backed up; otherwise any earlier .bak
                // is replaced. Errors, such as a missing file, are logged and swallowed.
                if (new FileInfo(_fileName).Length == 0)
                    File.Delete(_fileName);
                else
                {
                    Logger.Instance.Info($"Making backup {backupName} and create a new db file.");
                    if (File.Exists(backupName))
                        File.Delete(backupName);
                    File.Move(_fileName, backupName);
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error($"Failed to backup corrupt sqlite repository {_fileName} {ex}" );
            }
        }

        protected void CloseConnection()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                // Nulling the field lets EnsureConnection open a new connection later.
                _connection = null;
            }
        }

        private bool CheckIntegrity()
        {
            try
            {
                EnsureConnection();
                foreach (var query in GetIntegrityCheckQueries())
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandText = query;
                        using (var reader = command.ExecuteReader())
                        {
                            // Only a first column of exactly 1 counts as success; no row or any
                            // other value fails the check.
                            if (reader.Read() && reader.GetInt32(0) == 1)
                            {
                                continue;
                            }
                        }
                    }

                    // The first failing check stops the loop and moves the file aside.
                    Logger.Instance.Error($"SQLite database integrity check failed: {query} {_fileName}.");
                    BackupFile();
                    return false;
                }
                return true;
            }
            catch (SQLiteException ex)
            {
                // SQLite errors raised while opening or querying are treated like a failed check;
                // other exceptions propagate.
                Logger.Instance.Error($"Error checking integrity of SQLite database: {_fileName} {ex}.");
                BackupFile();
                return false;
            }
        }

        protected static SQLiteConnection CreateSQLiteConnection(string fileName)
        {
            // "foreign keys=true" enables foreign key enforcement for this connection, which the
            // ON DELETE CASCADE clauses depend on.
            return new SQLiteConnection(String.Format("Data Source={0};Version=3;foreign keys=true", fileName));
        }

        public void Dispose()
        {
            if (_connection != null)
                _connection.Dispose();
        }
    }
}
