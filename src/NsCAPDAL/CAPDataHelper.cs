using System.Configuration;
using System.Data;
using MySqlConnector;

namespace NsCAPData
{
    // The database helper of the DAL: the site's MariaDB database (connection string CAPConnection of web.config).
    public static class CAPDataHelper
    {
        public static MySqlConnection OpenConnection()
        {
            MySqlConnection cn = new MySqlConnection(ConfigurationManager.ConnectionStrings["CAPConnection"].ConnectionString);
            cn.Open();
            return cn;
        }

        // parameters: name, value, name, value, ...
        public static MySqlCommand Command(MySqlConnection cn, MySqlTransaction tr, string sql, params object[] parameters)
        {
            MySqlCommand cmd = new MySqlCommand(sql, cn, tr);
            for (int i = 0; i < parameters.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            }
            return cmd;
        }

        // One table for each SELECT of sql, in order.
        public static DataSet GetDataSet(string sql, params object[] parameters)
        {
            using (MySqlConnection cn = OpenConnection())
            using (MySqlCommand cmd = Command(cn, null, sql, parameters))
            {
                DataSet ds = new DataSet();
                new MySqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }
    }
}
