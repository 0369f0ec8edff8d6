<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GridViewPage.aspx.cs" Inherits="WebApplication1.GridViewPage" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>GridViewPage</title>
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/jquery-throttle-debounce/jquery.ba-throttle-debounce.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <tt:HPClientGridView ID="grdView" runat="server" AllowPaging="true" AllowSorting="true" PageSize="15"
            EnableSortingAndPagingCallbacks="true"
            OnGridLoadData="grdView_GridLoadData" OnGridViewPaging="grdView_GridViewPaging"
            OnGridViewSorting="grdView_GridViewSorting" OnGridViewFiltering="grdView_GridViewFiltering"
            OnGridViewPageSizing="grdView_GridViewPageSizing">
            <Columns>
                <asp:BoundField DataField="Id" HeaderText="Id" SortExpression="Id" />
                <asp:BoundField DataField="Name" HeaderText="Name" SortExpression="Name" />
                <asp:BoundField DataField="VoteCount" HeaderText="Votes" SortExpression="VoteCount" />
                <tt:UITemplateField HeaderText="Added" SortExpression="DateAdded">
                    <ItemTemplate><%# Eval("DateAdded", "{0:d}") %></ItemTemplate>
                </tt:UITemplateField>
            </Columns>
        </tt:HPClientGridView>
    </form>
</body>
</html>
