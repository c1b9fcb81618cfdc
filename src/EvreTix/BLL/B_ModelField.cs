/*
 * Looks up one field of a model by name in ModelField and copies its Content and FieldType, or
 * returns null when no row matches.
 */
using System;
using System.Data;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_ModelField
    {
        /// <summary>
        /// 按字段名取模型的字段，没有时为 null
        /// </summary>
        public M_ModelField GetModelByFieldName(int modelId, string fieldName)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT * FROM ModelField WHERE ModelID=@p0 AND FieldName=@p1", modelId, fieldName);
            if (dt.Rows.Count == 0)
                return null;
            M_ModelField model = new M_ModelField();
            // A NULL column comes back as DBNull, which "as string" turns into null.
            model.Content = dt.Rows[0]["Content"] as string;
            model.FieldType = dt.Rows[0]["FieldType"] as string;
            return model;
        }
    }
}
