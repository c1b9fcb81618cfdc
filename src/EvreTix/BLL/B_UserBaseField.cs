/*
 * Finds a user base field by name alone and copies its Content and FieldType, or returns null when
 * no row matches.
 */
using System;
using System.Data;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_UserBaseField
    {
        /// <summary>
        /// 按字段名取用户的基本字段，没有时为 null
        /// </summary>
        public M_UserBaseField getUserBaseFieldByFieldName(string fieldName)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT * FROM UserBaseField WHERE FieldName=@p0", fieldName);
            if (dt.Rows.Count == 0)
                return null;
            M_UserBaseField model = new M_UserBaseField();
            // If several rows match, the first one returned is used; NULL columns become null.
            model.Content = dt.Rows[0]["Content"] as string;
            model.FieldType = dt.Rows[0]["FieldType"] as string;
            return model;
        }
    }
}
