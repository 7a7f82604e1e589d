// Stand-in for the SQLite4Unity3d plug-in (the game's ORM, a fork of sqlite-net): a connection that
// maps row classes by their Table/Column/PrimaryKey/AutoIncrement attributes and hands every
// statement to SQLite through the SQLitePCLRaw binding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SQLitePCL;

namespace SQLite4Unity3d
{
	[Flags]
	public enum SQLiteOpenFlags
	{
		ReadOnly = 1,
		ReadWrite = 2,
		Create = 4,
		NoMutex = 0x8000,
		FullMutex = 0x10000,
		SharedCache = 0x20000,
		PrivateCache = 0x40000,
	}

	[Flags]
	public enum CreateFlags
	{
		None = 0,
	}

	public class SQLiteException : Exception
	{
		public SQLiteException(string message) : base(message)
		{
		}
	}

	/// <summary>The rows of one mapped table; enumerating runs SELECT * on it.</summary>
	public class TableQuery<T> : IEnumerable<T> where T : new()
	{
		private readonly SQLiteConnection _connection;

		public TableQuery(SQLiteConnection connection)
		{
			_connection = connection;
		}

		/// <summary>
		/// Every row is loaded with SELECT *, so LINQ calls such as Where or Count run in memory
		/// over all rows, whereas sqlite-net's TableQuery turns Where, OrderBy, Take and Count into
		/// SQL.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			var map = TableMapping.Get(typeof(T));
			return _connection.Query<T>("SELECT * FROM \"" + map.TableName + "\"").GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	internal class TableMapping
	{
		public class Column
		{
			public PropertyInfo Property;
			public string Name;
			public bool IsPK;
			public bool IsAutoInc;
			public bool NotNull;
			public bool Indexed;
		}

		private static readonly Dictionary<Type, TableMapping> Mappings = new Dictionary<Type, TableMapping>();

		public string TableName;
		public Column[] Columns;
		public Column PK;

		public static TableMapping Get(Type type)
		{
			lock (Mappings) {
				TableMapping map;
				if (!Mappings.TryGetValue(type, out map)) {
					map = new TableMapping();
					var table = type.GetCustomAttribute<TableAttribute>(true);
					map.TableName = table != null ? table.Name : type.Name;
					map.Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
						.Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
						.Select(p => new Column {
							Property = p,
							Name = p.GetCustomAttribute<ColumnAttribute>(true) != null ? p.GetCustomAttribute<ColumnAttribute>(true).Name : p.Name,
							IsPK = p.IsDefined(typeof(PrimaryKeyAttribute), true),
							IsAutoInc = p.IsDefined(typeof(AutoIncrementAttribute), true),
							NotNull = p.IsDefined(typeof(NotNullAttribute), true),
							Indexed = p.IsDefined(typeof(IndexedAttribute), true),
						}).ToArray();
					map.PK = map.Columns.FirstOrDefault(c => c.IsPK);
					Mappings[type] = map;
				}
				return map;
			}
		}
	}

	public class SQLiteConnection : IDisposable
	{
		private sqlite3 _handle;
		private readonly bool _storeDateTimeAsTicks;
		private int _transactionDepth;
		private readonly object _lock = new object();

		static SQLiteConnection()
		{
			Batteries_V2.Init();
		}

		public string DatabasePath { get; private set; }

		public bool IsInTransaction { get { return _transactionDepth > 0; } }

		public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
		{
			DatabasePath = databasePath;
			_storeDateTimeAsTicks = storeDateTimeAsTicks;
			// No busy timeout is set, so a locked database fails at once with SQLITE_BUSY, whereas
			// sqlite-net sets a busy timeout of 0.1 seconds when it opens.
			var rc = raw.sqlite3_open_v2(databasePath, out _handle, (int)openFlags, null);
			if (rc != raw.SQLITE_OK)
				throw new SQLiteException("Could not open database file: " + databasePath + " (" + rc + ")");
		}

		public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false)
			: this(databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks)
		{
		}

		private sqlite3_stmt Prepare(string sql, object[] args)
		{
			sqlite3_stmt stmt;
			if (raw.sqlite3_prepare_v2(_handle, sql, out stmt) != raw.SQLITE_OK)
				throw new SQLiteException(raw.sqlite3_errmsg(_handle).utf8_to_string() + " in: " + sql);
			for (int i = 0; args != null && i < args.Length; i++)
				Bind(stmt, i + 1, args[i]);
			return stmt;
		}

		private void Bind(sqlite3_stmt stmt, int index, object value)
		{
			if (value == null) {
				raw.sqlite3_bind_null(stmt, index);
			} else if (value is string) {
				raw.sqlite3_bind_text(stmt, index, (string)value);
			} else if (value is bool) {
				raw.sqlite3_bind_int64(stmt, index, (bool)value ? 1 : 0);
			} else if (value is float || value is double || value is decimal) {
				raw.sqlite3_bind_double(stmt, index, Convert.ToDouble(value, CultureInfo.InvariantCulture));
			} else if (value is DateTime) {
				var dt = (DateTime)value;
				if (_storeDateTimeAsTicks)
					raw.sqlite3_bind_int64(stmt, index, dt.Ticks);
				else
					raw.sqlite3_bind_text(stmt, index, dt.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
			} else if (value is byte[]) {
				raw.sqlite3_bind_blob(stmt, index, (byte[])value);
			} else if (value is Enum || value is IConvertible) {
				raw.sqlite3_bind_int64(stmt, index, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			} else {
				raw.sqlite3_bind_text(stmt, index, value.ToString());
			}
		}

		/// <summary>Runs a statement with `?` parameters; returns the rows it changed.</summary>
		public int Execute(string query, params object[] args)
		{
			lock (_lock) {
				var stmt = Prepare(query, args);
				try {
					int rc;
					while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW) {
					}
					if (rc != raw.SQLITE_DONE)
						throw new SQLiteException(raw.sqlite3_errmsg(_handle).utf8_to_string() + " in: " + query);
					return raw.sqlite3_changes(_handle);
				} finally {
					raw.sqlite3_finalize(stmt);
				}
			}
		}

		/// <summary>Runs a query and fills one T per row, matching columns by name, case-insensitively.</summary>
		public List<T> Query<T>(string query, params object[] args) where T : new()
		{
			var map = TableMapping.Get(typeof(T));
			var list = new List<T>();
			lock (_lock) {
				var stmt = Prepare(query, args);
				try {
					var count = raw.sqlite3_column_count(stmt);
					var cols = new TableMapping.Column[count];
					for (int i = 0; i < count; i++) {
						var name = raw.sqlite3_column_name(stmt, i).utf8_to_string();
						cols[i] = map.Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
					}
					int rc;
					while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW) {
						var obj = new T();
						for (int i = 0; i < count; i++) {
							if (cols[i] != null)
								cols[i].Property.SetValue(obj, ReadColumn(stmt, i, cols[i].Property.PropertyType));
						}
						list.Add(obj);
					}
					if (rc != raw.SQLITE_DONE)
						throw new SQLiteException(raw.sqlite3_errmsg(_handle).utf8_to_string() + " in: " + query);
				} finally {
					raw.sqlite3_finalize(stmt);
				}
			}
			return list;
		}

		private object ReadColumn(sqlite3_stmt stmt, int index, Type type)
		{
			var sqlType = raw.sqlite3_column_type(stmt, index);
			var underlying = Nullable.GetUnderlyingType(type);
			if (sqlType == raw.SQLITE_NULL)
				return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
			type = underlying ?? type;
			if (type == typeof(string))
				return raw.sqlite3_column_text(stmt, index).utf8_to_string();
			if (type == typeof(byte[]))
				return raw.sqlite3_column_blob(stmt, index).ToArray();
			if (type == typeof(DateTime)) {
				if (sqlType == raw.SQLITE_INTEGER)
					return new DateTime(raw.sqlite3_column_int64(stmt, index));
				return DateTime.Parse(raw.sqlite3_column_text(stmt, index).utf8_to_string(), CultureInfo.InvariantCulture);
			}
			if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				return Convert.ChangeType(raw.sqlite3_column_double(stmt, index), type, CultureInfo.InvariantCulture);
			if (type == typeof(bool))
				return raw.sqlite3_column_int64(stmt, index) != 0;
			if (type.IsEnum)
				return Enum.ToObject(type, raw.sqlite3_column_int64(stmt, index));
			// A REAL value read into an integer property is rounded here, so 2.7 gives 3, while
			// sqlite-net reads it with sqlite3_column_int, which truncates it to 2.
			if (sqlType == raw.SQLITE_FLOAT)
				return Convert.ChangeType(Math.Round(raw.sqlite3_column_double(stmt, index)), type, CultureInfo.InvariantCulture);
			if (sqlType == raw.SQLITE_TEXT)
				return Convert.ChangeType(raw.sqlite3_column_text(stmt, index).utf8_to_string(), type, CultureInfo.InvariantCulture);
			return Convert.ChangeType(raw.sqlite3_column_int64(stmt, index), type, CultureInfo.InvariantCulture);
		}

		public TableQuery<T> Table<T>() where T : new()
		{
			return new TableQuery<T>(this);
		}

		/// <summary>
		/// Creates the table in the main database when it is absent and adds the mapped columns
		/// it lacks; then the indexes of the [Indexed] columns.
		/// </summary>
		public int CreateTable<T>(CreateFlags createFlags = CreateFlags.None)
		{
			var map = TableMapping.Get(typeof(T));
			var existing = new List<string>();
			lock (_lock) {
				var stmt = Prepare("PRAGMA main.table_info(\"" + map.TableName + "\")", null);
				try {
					while (raw.sqlite3_step(stmt) == raw.SQLITE_ROW)
						existing.Add(raw.sqlite3_column_text(stmt, 1).utf8_to_string());
				} finally {
					raw.sqlite3_finalize(stmt);
				}
			}
			if (existing.Count == 0) {
				Execute("CREATE TABLE IF NOT EXISTS \"" + map.TableName + "\"(" + string.Join(", ", map.Columns.Select(ColumnDeclaration)) + ")");
			} else {
				foreach (var column in map.Columns.Where(c => !existing.Contains(c.Name, StringComparer.OrdinalIgnoreCase)))
					Execute("ALTER TABLE \"" + map.TableName + "\" ADD COLUMN " + ColumnDeclaration(column));
			}
			foreach (var column in map.Columns.Where(c => c.Indexed))
				Execute(string.Format("CREATE INDEX IF NOT EXISTS \"{0}_{1}\" ON \"{0}\"(\"{1}\")", map.TableName, column.Name));
			return 0;
		}

		private string ColumnDeclaration(TableMapping.Column column)
		{
			var type = Nullable.GetUnderlyingType(column.Property.PropertyType) ?? column.Property.PropertyType;
			string sqlType;
			if (type == typeof(string))
				sqlType = "varchar";
			else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				sqlType = "float";
			else if (type == typeof(DateTime))
				sqlType = _storeDateTimeAsTicks ? "bigint" : "datetime";
			else if (type == typeof(byte[]))
				sqlType = "blob";
			else if (type == typeof(long) || type == typeof(ulong))
				sqlType = "bigint";
			else
				sqlType = "integer";
			return "\"" + column.Name + "\" " + sqlType
				+ (column.IsPK ? " primary key" : "")
				+ (column.IsAutoInc ? " autoincrement" : "")
				+ (column.NotNull ? " not null" : "");
		}

		/// <summary>
		/// Inserts every mapped column but an auto-increment key, which SQLite assigns and which is
		/// then written back to the object.
		/// </summary>
		public int Insert(object obj)
		{
			if (obj == null)
				return 0;
			var map = TableMapping.Get(obj.GetType());
			var cols = map.Columns.Where(c => !c.IsAutoInc).ToArray();
			var sql = string.Format("INSERT INTO \"{0}\"({1}) VALUES ({2})", map.TableName,
				string.Join(", ", cols.Select(c => "\"" + c.Name + "\"")), string.Join(", ", cols.Select(c => "?")));
			if (cols.Length == 0)
				sql = string.Format("INSERT INTO \"{0}\" DEFAULT VALUES", map.TableName);
			lock (_lock) {
				var count = Execute(sql, cols.Select(c => c.Property.GetValue(obj)).ToArray());
				if (map.PK != null && map.PK.IsAutoInc) {
					var id = raw.sqlite3_last_insert_rowid(_handle);
					map.PK.Property.SetValue(obj, Convert.ChangeType(id, map.PK.Property.PropertyType, CultureInfo.InvariantCulture));
				}
				return count;
			}
		}

		/// <summary>Updates every column of the row with the object's primary key.</summary>
		public int Update(object obj)
		{
			if (obj == null)
				return 0;
			var map = TableMapping.Get(obj.GetType());
			if (map.PK == null)
				throw new NotSupportedException("Cannot update " + map.TableName + ": it has no PK");
			var cols = map.Columns.Where(c => !c.IsPK).ToArray();
			if (cols.Length == 0)
				return 0;
			var sql = string.Format("UPDATE \"{0}\" SET {1} WHERE \"{2}\" = ?", map.TableName,
				string.Join(", ", cols.Select(c => "\"" + c.Name + "\" = ?")), map.PK.Name);
			var args = cols.Select(c => c.Property.GetValue(obj)).Concat(new[] { map.PK.Property.GetValue(obj) }).ToArray();
			return Execute(sql, args);
		}

		/// <summary>Deletes the row with the object's primary key.</summary>
		public int Delete(object obj)
		{
			if (obj == null)
				return 0;
			var map = TableMapping.Get(obj.GetType());
			if (map.PK == null)
				throw new NotSupportedException("Cannot delete " + map.TableName + ": it has no PK");
			return Execute(string.Format("DELETE FROM \"{0}\" WHERE \"{1}\" = ?", map.TableName, map.PK.Name), map.PK.Property.GetValue(obj));
		}

		public void BeginTransaction()
		{
			lock (_lock) {
				if (_transactionDepth > 0)
					throw new InvalidOperationException("Cannot begin a transaction while already in a transaction.");
				Execute("BEGIN TRANSACTION");
				_transactionDepth = 1;
			}
		}

		public void Commit()
		{
			lock (_lock) {
				if (_transactionDepth == 0)
					return;
				_transactionDepth = 0;
				Execute("COMMIT");
			}
		}

		public void Rollback()
		{
			lock (_lock) {
				if (_transactionDepth == 0)
					return;
				_transactionDepth = 0;
				Execute("ROLLBACK");
			}
		}

		/// <summary>
		/// Runs the action in a transaction, or in a savepoint inside an open one; an exception
		/// rolls it back and is thrown on.
		/// </summary>
		public void RunInTransaction(Action action)
		{
			lock (_lock) {
				// An exception rolls back only to this savepoint and leaves an outer transaction
				// open, whereas sqlite-net's RunInTransaction rolls back the whole transaction.
				var savepoint = "S" + _transactionDepth;
				Execute("SAVEPOINT " + savepoint);
				_transactionDepth++;
				try {
					action();
					_transactionDepth--;
					Execute("RELEASE " + savepoint);
				} catch (Exception) {
					if (_transactionDepth > 0) {
						_transactionDepth--;
						Execute("ROLLBACK TO " + savepoint);
						Execute("RELEASE " + savepoint);
					}
					throw;
				}
			}
		}

		public void Close()
		{
			lock (_lock) {
				if (_handle != null) {
					_handle.Close();
					_handle = null;
				}
			}
		}

		public void Dispose()
		{
			Close();
		}
	}
}
