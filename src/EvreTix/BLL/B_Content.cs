/*
 * Resolves a content item in two steps: its CommonModel row, found by GeneralID, names the model
 * table and the item's ID, and Selt then reads that row.
 */
using System;
using System.Data;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_Content
    {
        /// <summary>
        /// 内容的公共信息
        /// </summary>
        public DataTable Sel(int gid)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM CommonModel WHERE GeneralID=@p0", gid);
        }

        public M_CommonData GetCommonData(int gid)
        {
            // Rows[0] throws when no row has this id, e.g. 0 from a non-numeric Gid.
            DataRow dr = Sel(gid).Rows[0];
            M_CommonData model = new M_CommonData();
            model.TableName = dr["TableName"].ToString();
            model.ItemID = Convert.ToInt32(dr["ItemID"]);
            return model;
        }

        /// <summary>
        /// 内容在模型表里的记录
        /// </summary>
        public DataTable Selt(string tableName, int itemId)
        {
            // Only values can be parameters, so the table name is put into the text in brackets
            // and the ID is bound as @p0.
            return SqlHelper.ExecuteTable("SELECT * FROM [" + tableName + "] WHERE ID=@p0", itemId);
        }
    }
}
