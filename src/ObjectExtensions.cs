using System;

namespace RallaTor.Utils
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The value as text: null and DBNull give "", anything else its ToString().
        /// </summary>
        public static String ObjToStr(this object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
    }
}
