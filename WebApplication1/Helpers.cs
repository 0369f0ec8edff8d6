/*
 * Sorts any sequence by a property named at run time, reading each element's value through
 * reflection on its actual type; LINQ's default comparer compares the values, so they must be
 * comparable.
 */
using TorleTro.UI;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication1
{
    public static class Helpers
    {
        public static IEnumerable<T> OrderByDynamic<T>(this IEnumerable<T> source, string propertyName,SortDirection direction=SortDirection.Ascending)
        {
            if (direction==SortDirection.Ascending)
            return source.OrderBy(x => x.GetType().GetProperty(propertyName).GetValue(x, null));
            
            return source.OrderByDescending(x => x.GetType().GetProperty(propertyName).GetValue(x, null));
        }
    }
}
