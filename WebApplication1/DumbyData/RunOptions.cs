/*
 * A name/value pair of strings, as in FunClass's Yes/1 and No/2 options; both properties are plain
 * get/set.
 */
using System.Web;

namespace WebApplication1.DumbyData
{
    public class RunOptions
    {
         private string _runName;
         private string _runValue;

         public string RunName
         {
            get { return _runName; }
            set { _runName = value; }
         }

         public string RunValue
         {
             get { return _runValue; }
             set { _runValue = value; }
         }
    }
}
