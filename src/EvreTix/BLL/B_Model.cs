/*
 * Returns a model's field definitions from ModelField as the only table of a new DataSet, empty
 * when the model has none.
 */
using System;
using System.Data;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_Model
    {
        /// <summary>
        /// 模型的所有字段
        /// </summary>
        public DataSet ModelFieldSet(int modelId)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(SqlHelper.ExecuteTable("SELECT * FROM ModelField WHERE ModelID=@p0", modelId));
            return ds;
        }
    }
}
