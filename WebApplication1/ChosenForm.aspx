<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChosenForm.aspx.cs" Inherits="WebApplication1.ChosenForm" EnableEventValidation="false" %>
<%-- Mono checks a multi-select's posted values joined by commas, e.g. "red,blue", against the
     single items that the list rendered, and refuses the postback; hence no event validation. --%>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>ChosenForm</title>
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <tt:ChosenDropDown ID="ddlChosen" runat="server" AutoPostBack="true" Width="300px" OnSelectedIndexChanged="ddlChosen_SelectedIndexChanged">
            <Items>
                <asp:ListItem Text="Apples" Value="1" />
                <asp:ListItem Text="Bananas" Value="2" />
                <asp:ListItem Text="Cherries" Value="3" />
            </Items>
        </tt:ChosenDropDown>
        <tt:ChosenDropDown ID="ChosenDropDown1" runat="server" MulitpleSelect="true" PlaceHolderText="Pick some colours" Width="300px">
            <Items>
                <asp:ListItem Text="Red" Value="red" />
                <asp:ListItem Text="Green" Value="green" />
                <asp:ListItem Text="Blue" Value="blue" />
            </Items>
        </tt:ChosenDropDown>
        <asp:DropDownList ID="ddNext" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddNext_SelectedIndexChanged">
            <asp:ListItem Text="One" Value="1" />
            <asp:ListItem Text="Two" Value="2" />
            <asp:ListItem Text="Three" Value="3" />
        </asp:DropDownList>
    </form>
</body>
</html>
