/*
 * Builds an HTML table with one row per selected food item in the active document and one column
 * per metric named in a ReportProfile's source list, inside the same styled page as the periodic
 * report. RenderToBrowser builds the HTML for the current account and shows it in the browser
 * control. BuildTableHtml does the work in one pass: it resolves metrics by name, writes the
 * header, then writes each food's serving and metric values.
 */
using System.Collections;
using System.Net;
using System.Text;
using System.Windows.Forms;

public sealed class TableHtmlRenderer : HtmlReportBase
{
    private ReportProfile profile;
    private ArrayList metrics;

    public TableHtmlRenderer(ReportProfile profile)
    {
        this.profile = profile;
    }

    public override void RenderToBrowser(WebBrowser viewer)
    {
        // Nothing is shown unless a document is active.
        if (DiaryDocumentManager.GetActiveDocument() != null)
        {
            Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
            this.ReportHtml = this.BuildTableHtml(account, metrics);
            viewer.DocumentText = ReportHtml;
        }
    }

    public string BuildTableHtml(Account account, IList selectedMetrics)
    {
        // Columns are resolved by name from the profile's source list on every call, in list
        // order, skipping empty names.
        this.metrics = new ArrayList();
        foreach (string metricName in profile.GetSourceList())
        {
            if (metricName != string.Empty)
            {
                Metric2 metric = Metric2.FindByName(metricName);
                this.metrics.Add(metric);
            }
        }

        StringBuilder report = new StringBuilder();
        string valueFormat = string.Concat(Resources2.ResolveString(475924672), DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat), Resources2.ResolveString(475924685));
        this.SetReportTitle(Resources2.ResolveString(475936329));
        string styleTemplate = HtmlTemplates.GetTemplate(Resources2.ResolveString(475938663));
        object[] styleArgs = new object[7];
        styleArgs[0] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.BackgroundColor));
        styleArgs[1] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.TextColor));
        styleArgs[2] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.HeaderBackgroundColor));
        styleArgs[3] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.HeaderTextColor));
        styleArgs[4] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.BorderColor));
        styleArgs[5] = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.ReportFont).SizeInPoints;
        styleArgs[6] = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.ReportFont).Name;
        string style = string.Format(styleTemplate, styleArgs);
        // Brackets turn into braces after formatting, which lets the style template carry braces
        // that string.Format would read as placeholders.
        style = style.Replace("[", "{");
        style = style.Replace("]", "}");

        // An empty column list replaces the table with a single resource template.
        if (this.metrics.Count == 0)
            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937329)));
        else
        {
            report.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475922615)), WebUtility.HtmlEncode(profile.Name())));
            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936984)));
            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936523)));
            foreach (Metric2 metric in this.metrics)
            {
                // Each header cell joins the metric's name, a resource separator, its trait's
                // display name and a closing bracket.
                report.Append(string.Format(
                    HtmlTemplates.GetTemplate(Resources2.ResolveString(475936569)),
                    string.Concat(metric.GetDisplayName(), Resources2.ResolveString(475938787), metric.GetTrait().GetDisplayName(), "]")
                ));
            }

            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936553)));
            // Only items whose IsSelected is true get a row. Its first cells carry the
            // HTML-encoded name, then the serving size followed by the encoded unit.
            foreach (FoodItem food in DiaryDocumentManager.GetActiveDocument().GetFoodItems())
            {
                if (food.IsSelected())
                {
                    report.Append(string.Format(
                        HtmlTemplates.GetTemplate(Resources2.ResolveString(475936729)),
                        WebUtility.HtmlEncode(food.GetName()),
                        string.Concat(food.GetServingSize(), Resources2.ResolveString(475928527), WebUtility.HtmlEncode(food.GetServingUnit()))
                    ));
                    Aggregator totals = food.GetNutrients();
                    foreach (Metric2 metric in this.metrics)
                    {
                        // A value equal to DiaryDocumentManager.ScaleFactor is shown as the
                        // placeholder string rather than as a number. GetValue is called a second
                        // time to get the value that is shown.
                        if (totals.GetValue(metric) == DiaryDocumentManager.ScaleFactor)
                            report.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936719)), Resources2.ResolveString(475938627)));
                        else
                        {
                            float value = totals.GetValue(metric);
                            report.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936719)), string.Format(valueFormat, value)));
                        }
                    }

                    report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936767)));
                }
            }

            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936997)));
        }

        // The page template receives a resource string, the style and the table body as its three
        // arguments.
        return string.Format(
            DiaryDocumentManager.GetHelpManager().GetTemplate(Resources2.ResolveString(475937314)),
            Resources2.ResolveString(475928962),
            style,
            report.ToString()
        );
    }
}
