// Stand-in for the Jet OLE DB provider (a Windows component that Mono's System.Data.OleDb cannot reach),
// as the receipts import uses it: "select * from [Sheet$]" of a workbook with HDR=YES;IMEX=1, that is,
// the first row names the columns, every cell comes as text and an empty cell as DBNull. It reads the
// workbook with ExcelDataReader. Global namespace, so that it wins over System.Data.OleDb in the page.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;

public class OleDbConnection
{
    public string DataSource { get; private set; }
    public ConnectionState State { get; private set; }

    public OleDbConnection(string connectionString)
    {
        DataSource = Regex.Match(connectionString, "data source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
    }

    public void Open()
    {
        if (!File.Exists(DataSource))
        {
            throw new FileNotFoundException("Could not find file '" + DataSource + "'.");
        }
        State = ConnectionState.Open;
    }

    public void Close()
    {
        State = ConnectionState.Closed;
    }
}

public class OleDbDataAdapter
{
    readonly string sheet;
    readonly OleDbConnection connection;

    public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
    {
        Match match = Regex.Match(selectCommandText, @"^\s*select \* from \[(.*)\$\]\s*$", RegexOptions.IgnoreCase);
        if (!match.Success)
        {
            throw new NotSupportedException("Only select * from [Sheet$] is read: " + selectCommandText);
        }
        sheet = match.Groups[1].Value;
        connection = selectConnection;
    }

    public int Fill(DataSet dataSet)
    {
        if (connection.State != ConnectionState.Open)
        {
            throw new InvalidOperationException("Fill needs an open connection.");
        }
        using (FileStream stream = File.OpenRead(connection.DataSource))
        using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
        {
            while (!string.Equals(reader.Name, sheet, StringComparison.OrdinalIgnoreCase))
            {
                if (!reader.NextResult())
                {
                    throw new ArgumentException("The workbook has no sheet '" + sheet + "'.");
                }
            }
            DataTable table = new DataTable(sheet);
            if (reader.Read())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = Text(reader.GetValue(i));
                    table.Columns.Add(name.Length == 0 || table.Columns.Contains(name) ? "F" + (i + 1) : name);
                }
            }
            while (reader.Read())
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    string text = Text(reader.GetValue(i));
                    row[i] = text.Length == 0 ? (object)DBNull.Value : text;
                }
                table.Rows.Add(row);
            }
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }
    }

    static string Text(object value)
    {
        return value is DateTime ? ((DateTime)value).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
    }
}
