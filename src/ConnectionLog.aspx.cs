/*
 * Reads database connection details and filter values from the query string, runs the stored
 * procedure stp_UserConnectionLog against that database, and writes the result rows back as plain
 * text. Page_Load calls connectionLog only on a first load. connectionLog fills the instance
 * fields, builds dtNew from colSeq, copies the matching columns from the first result table, and
 * passes dtNew to ProcessDataTable to join the cells with colsep and rowsep. Exceptions are logged
 * and answered with status 500.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using Microsoft.Practices.EnterpriseLibrary.Data;


public partial class FrontEnd_ConnectionLog : FT.BasePageUI, System.Web.SessionState.IRequiresSessionState
{
    private int nLoginStatusCode = -1;

    private string DBIP = "";
    private string DBName = "";
    private string DBUID = "";
    private string DBPWD = "";

    /// <summary>
    /// These defaults are sent to the procedure when their query keys are absent. N2FA has no
    /// initializer, so it stays 0.
    /// </summary>
    private int Category = -1;
    private string DealerCode = "";
    private int Application = -1;
    private int Connected = 0;
    private int N2FA;

    /// <summary>
    /// Either separator can be replaced from the query string. Unlike the other values, the
    /// replacement is not trimmed.
    /// </summary>
    private string colsep = "~";
    private string rowsep = "\r\n";

    private string strRes = string.Empty; 

    DataTable dtNew = new DataTable();
    /// <summary>
    /// Spaces around each name are trimmed before use. This list therefore sets both the output
    /// column order and the result columns that must exist.
    /// </summary>
    string colSeq = "sDealerCode|cLogonLogoffFlag | nLogonLogoffTime | nLoginAllowed | nSuccessFailure | sDealerId | sGroupId | sDetails | nModeOfConnection";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {

            connectionLog();

        }

    }

    public bool connectionLog()
    {

        // The body runs only when no "param" key is present. Otherwise the method returns true and
        // writes nothing.
        if (Request.QueryString["param"] == null)
        {

            try
            {

                if (Request.QueryString["DBIP"] != null)
                {
                    DBIP = Request.QueryString["DBIP"].Trim();
                }

                if (Request.QueryString["DBName"] != null)
                {
                    DBName = Request.QueryString["DBName"].Trim();
                }

                if (Request.QueryString["DBUID"] != null)
                {
                    DBUID = Request.QueryString["DBUID"].Trim();
                }

                if (Request.QueryString["DBPWD"] != null)
                {
                    DBPWD = Request.QueryString["DBPWD"].Trim();
                }

                // The key is read as spelled, Categaory. Non-numeric text makes Convert.ToInt32
                // throw, which leads to the catch block and a 500 response.
                if (Request.QueryString["Categaory"] != null)
                {
                    Category = Convert.ToInt32(Request.QueryString["Categaory"].Trim());
                }

                if (Request.QueryString["DealerCode"] != null)
                {
                    DealerCode = Request.QueryString["DealerCode"].Trim();
                }

                if (Request.QueryString["Application"] != null)
                {
                    Application = Convert.ToInt32(Request.QueryString["Application"].Trim());
                }

                if (Request.QueryString["Connected"] != null)
                {
                    Connected = Convert.ToInt32(Request.QueryString["Connected"].Trim());
                }

                if (Request.QueryString["2FA"] != null)
                {
                    N2FA = Convert.ToInt32(Request.QueryString["2FA"].Trim());
                }

                if (Request.QueryString["colsep"] != null)
                {
                    colsep = Request.QueryString["colsep"];
                }

                if (Request.QueryString["rowsep"] != null)
                {
                    rowsep = Request.QueryString["rowsep"];
                }

                string[] columnNames = colSeq.Trim().Split('|');

                // Columns are added only when the split gives more than one name. colSeq as
                // written gives nine.
                if (columnNames.Length > 1)
                {

                    for (int i = 0; i < columnNames.Length; i++)
                    {

                        dtNew.Columns.Add(columnNames[i].Trim());
                    }

                }

                string ConnInfo = string.Empty;

                SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder();
                connBuilder.DataSource = DBIP;
                connBuilder.InitialCatalog = DBName;
                connBuilder.UserID = DBUID;
                connBuilder.Password = DBPWD;
                ConnInfo = connBuilder.ConnectionString;


                Database g_evAxDatabase;

                g_evAxDatabase = DatabaseFactory.CreateDatabase(ConnInfo, true);

                // The values are passed by position, so their order here must match the
                // procedure's parameter order.
                DataSet dsLog = g_evAxDatabase.ExecuteDataSet("stp_UserConnectionLog", Category, DealerCode, Application, Connected, N2FA);



                // If the DataSet has no tables, Tables[0] throws and the request ends with 500.
                if (dsLog != null && dsLog.Tables[0].Rows.Count > 0)
                {

                    for (int i = 0; i < dsLog.Tables[0].Rows.Count; i++)
                    {
                        DataRow drNew = dtNew.NewRow();

                        // The row is added before it is filled, so dtNew.Rows[i] refers to it.
                        // This works because dtNew starts empty; for example, result row 0 fills
                        // dtNew.Rows[0].
                        dtNew.Rows.Add(drNew);

                        for (int ii = 0; ii < columnNames.Length; ii++)
                        {

                            // Each value is copied by column name. A name in colSeq that is
                            // missing from the result throws, and the request ends with 500.
                            dtNew.Rows[i][columnNames[ii].Trim()] = dsLog.Tables[0].Rows[i][columnNames[ii].Trim()];

                        }

                    }



                    strRes = ProcessDataTable(dtNew, colsep, rowsep);
                    Page.Response.ContentType = "text/plain";
                    Page.Response.AddHeader("X-Content-Type-Options", "nosniff");
                    Page.Response.Write(strRes);
                    return true;

                }
                else
                {

                    // An empty result writes this text and falls through to the final return true.
                    strRes = "No record found";
                    Page.Response.ContentType = "text/plain";
                    Page.Response.Write(strRes);

                }

            }
            catch (Exception ex)
            {
                FT.LogWriter.WriteLog("ConnectionLog.aspx", "Page_Load", ex.ToString(), "FE");
                Page.Response.StatusCode = 500;
                return false;
            }
        }

        return true;

    }


    /// <summary>
    /// Every cell, including the last in a row, is followed by colsep, and rowsep goes before each
    /// row after the first. For example, two rows with columns A and B give "a1~b1~\r\na2~b2~". Any
    /// exception is swallowed, and the result is then an empty string.
    /// </summary>
    public static string ProcessDataTable(DataTable dt, string colsep, string rowsep)
    {        

        string s = string.Empty;
        try
        {
            int colCnt = dt.Columns.Count;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // When the table has no columns, sb stays empty, so no row separators are ever
                // written.
                if (sb.Length != 0)
                {
                    sb.Append(rowsep);
                }
                for (int j = 0; j < colCnt; j++)
                {
                    sb.Append(dt.Rows[i][j].ToString()).Append(colsep);
                }
            }
            s = sb.ToString();
        }
        catch (Exception)
        {

        }
        return s;
    }

    private static string strProduct = string.Empty;
}
