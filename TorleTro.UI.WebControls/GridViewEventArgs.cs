/*
 * Carries the values that HPClientGridView's events hand to the page: whether a load is a
 * callback, a filter expression, a new page size, and a custom action with its arguments. Each
 * type takes its values once in the constructor and exposes them read-only.
 */
using System;

namespace TorleTro.UI.WebControls
{
    public class GridViewPageLoadEventArgs : EventArgs
    {
        public GridViewPageLoadEventArgs(bool isCallBack)
        {
            IsCallBack = isCallBack;
        }

        public bool IsCallBack { get; private set; }
    }

    public class GridViewFilterEventArgs : EventArgs
    {
        public GridViewFilterEventArgs(string filterExpression)
        {
            FilterExpression = filterExpression;
        }

        public string FilterExpression { get; private set; }
    }

    public class GridViewPageSizeEventArgs : EventArgs
    {
        public GridViewPageSizeEventArgs(int newPageSize)
        {
            NewPageSize = newPageSize;
        }

        public int NewPageSize { get; private set; }
    }

    public class GridViewCustomCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Both strings are stored as given, null included, and nothing here checks them.
        /// </summary>
        public GridViewCustomCommandEventArgs(string customAction, string customArgs)
        {
            CustomAction = customAction;
            CustomArgs = customArgs;
        }

        public string CustomAction { get; private set; }
        public string CustomArgs { get; private set; }
    }
}
