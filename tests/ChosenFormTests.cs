/*
 * Checks ChosenDropDown through the running site and in-process. It covers the Chosen script calls
 * and placeholder on open, the embedded stylesheet, postbacks that alert a pick or keep a
 * multiselection in a hidden field, and LoadDropDown's binding and preselection on FunClass
 * options.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using TorleTro.UI.WebControls;
using WebApplication1.DumbyData;
using Xunit;

[Collection("site")]
public class ChosenFormTests
{
    private readonly SiteFixture _site;

    public ChosenFormTests(SiteFixture site)
    {
        _site = site;
    }

    [Fact]
    public void OpenMakesBothDropDownsChosenPickersWithTheLibraryStylesheet()
    {
        string page = _site.Get("ChosenForm.aspx");

        Assert.Contains("$('#ddlChosen_selector').chosen();", page);
        Assert.Contains("loadClientChosen('#ChosenDropDown1');", page);
        Assert.Contains("data-placeholder=\"Pick some colours\"", page);
        // The link's href is HTML-encoded in the page, so it is decoded before being fetched.
        string css = Regex.Match(page, "<link href=\"/(WebResource.axd[^\"]+)\" rel=\"stylesheet\"").Groups[1].Value;
        Assert.Contains(".chosen-container", _site.Get(WebUtility.HtmlDecode(css)));
    }

    [Fact]
    public void PickingAnItemPostsBackAndAlertsIt()
    {
        // __EVENTTARGET names the select as the postback source; value 2 is the option shown as
        // Bananas.
        string page = _site.Post("ChosenForm.aspx", "__EVENTTARGET", "ddlChosen_selector", "ddlChosen_selector", "2");

        Assert.Contains("alert('You just clicked on Bananas');", page);
    }

    [Fact]
    public void MultiSelectionIsKeptAcrossAnotherPostBack()
    {
        // The hidden field holds the whole multiselection, green,blue, while the select posts only
        // green; the rendered hidden value follows the hidden field.
        string page = _site.Post("ChosenForm.aspx", "__EVENTTARGET", "ddNext", "ddNext", "2",
            "ChosenDropDown1_selector", "green", "ChosenDropDown1_hidden", "green,blue");
        Assert.Contains("id=\"ChosenDropDown1_hidden\" name=\"ChosenDropDown1_hidden\" value=\"green,blue\"", page);
        // The loader restores the picker from the hidden field through Chosen's own update event.
        Assert.Contains("picker.trigger('chosen:updated');", page);

        // An empty hidden field renders with no value attribute at all.
        page = _site.Post("ChosenForm.aspx", "__EVENTTARGET", "ddNext", "ddNext", "3", "ChosenDropDown1_hidden", "");
        Assert.Contains("id=\"ChosenDropDown1_hidden\" name=\"ChosenDropDown1_hidden\" />", page);
    }

    /// <summary>
    /// Only 2 matches an option to preselect; 0, empty and 9 leave 1 selected.
    /// </summary>
    [Theory]
    [InlineData("2", "2")]
    [InlineData("0", "1")]
    [InlineData("", "1")]
    [InlineData("9", "1")]
    public void LoadDropDownBindsAndPreselects(string initialSelection, string selected)
    {
        ChosenDropDown picker = new ChosenDropDown();

        picker.LoadDropDown(new FunClass(1, "fun", 1, DateTime.Now, 1).Options, "RunName", "RunValue", initialSelection);

        Assert.Equal(new[] { "Yes", "No" }, picker.Items.Cast<System.Web.UI.WebControls.ListItem>().Select(i => i.Text));
        Assert.Equal(selected, picker.SelectedValue);
    }

    [Fact]
    public void MultiSelectTakesACommaJoinedSelectedValue()
    {
        // MulitpleSelect is spelled as the property is; SelectedValue is set before binding and
        // comes back split at the comma.
        ChosenDropDown picker = new ChosenDropDown { MulitpleSelect = true };

        picker.SelectedValue = "1,2";
        picker.LoadDropDown(new FunClass(1, "fun", 1, DateTime.Now, 1).Options, "RunName", "RunValue", "");

        Assert.Equal(new[] { "1", "2" }, picker.SelectedArray);
    }
}
