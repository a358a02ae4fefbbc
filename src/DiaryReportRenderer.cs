/*
 * Builds an HTML diary report for the current account of the active document and shows it in a
 * WebBrowser control. The constructor keeps the report options, and RenderToBrowser passes their
 * date range and section flags to BuildReportHtml. BuildReportHtml walks every calendar day in the
 * range and fills a per-day buffer with the meal, energy, nutrient, water, measurement and note
 * sections. A day's buffer is added under a day header only when some section rendered. Markup,
 * styling and number formats come from HtmlTemplates, Resources2 and the profile that
 * DiaryDocumentManager returns, and are read again on every call.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Web;
//
using DietDiary.Data;
//

/// <summary>
/// Дневник питания
/// </summary>
public sealed class DiaryReportRenderer : HtmlReportBase
{
    /// <summary>
    /// Options for the whole report. BuildReportHtml reads the title and the include-empty-days
    /// option from this field as well as from its own arguments, so the field must be set before
    /// either method runs.
    /// </summary>
    ReportOptions _ReportParams;

    /// <summary>
    /// Инициализация отчета
    /// </summary>
    public DiaryReportRenderer(ReportOptions parameters)
    {
        // The reference is stored as given, with no check; a null here fails only later, when
        // RenderToBrowser or the day loop reads an option.
        _ReportParams = parameters;
    }

    /// <summary>
    /// Заполнить браузер данными
    /// </summary>
    public override void RenderToBrowser(WebBrowser browser)
    {
        // Without an active document there is no account to report on, so the method returns and
        // leaves the browser's current content unchanged.
        if (DiaryDocumentManager.GetActiveDocument() == null)
            return;

        // columnList names the nutrients the meal table leaves out: none here.
        ArrayList ReportNutritiens = new ArrayList();
        ConfigColumnList NutritiensList = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.NutrientColumns);
        for (int col = 3; col < NutritiensList.Count; col++)
        {
            Metric2 nutritions = (Metric2)Metric2.Metrics.FindByKey(NutritiensList.GetId(col));
            ReportNutritiens.Add(nutritions);
        }

        // The account is taken once, and every day, total and measurement below is looked up
        // through it.
        Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();

        // The options supply the date range and section flags, while columnList is passed as null
        // so no nutrient column is filtered out, and isIncludeEmptyDays is false.
        ReportHtml = this.BuildReportHtml(account, _ReportParams.GetStartDate(), _ReportParams.GetEndDate(), _ReportParams.GetShowMeals(), null, _ReportParams.GetShowEnergy(),
            _ReportParams.GetShowNutrients(), _ReportParams.GetShowWater(), _ReportParams.GetShowMeasurements(), _ReportParams.GetShowNote(),
            false);
        // The result is stored in ReportHtml before it is handed to the browser, so the inherited
        // property keeps the text last shown.
        browser.DocumentText = ReportHtml;
    }

    /// <summary>
    /// Сформировать текст веб-страницы со страницей
    /// </summary>
    public string BuildReportHtml(Account account, DateTime startDay, DateTime finalDay,
        bool isShowMeals, ArrayList columnList, bool isShowEnergy, bool isShowNutrients,
        bool isShowWater, bool isShowMeasurements, bool isShowNote, bool isIncludeEmptyDays)
    {
        // Основная область
        StringBuilder MainDairies = new StringBuilder();
        // The number format from the profile is wrapped between two resource strings to make one
        // format string, which FormatValue and string.Format use below for every numeric cell.
        string valueFormat = string.Concat(Resources2.ResolveString(475924672),
            DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat), Resources2.ResolveString(475924685));
        SetReportTitle(Resources2.ResolveString(475938638));
        string styleTemplate = HtmlTemplates.GetTemplate(Resources2.ResolveString(475938663));

        // The seven entries fill placeholders {0} to {6} of the style template in this order: five
        // profile colours, then the main font's size in points and its name. Reordering them
        // changes which style rule gets which value.
        object[] styleArgs = new object[7];
        styleArgs[0] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.BorderColor));
        styleArgs[1] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.BackgroundColor));
        styleArgs[2] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.AlternateBackgroundColor));
        styleArgs[3] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.HeaderColor));
        styleArgs[4] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.FontColor));
        styleArgs[5] = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.MainFont).SizeInPoints;
        styleArgs[6] = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.MainFont).Name;
        string HeaderHTML = string.Format(styleTemplate, styleArgs);

        // Замены
        HeaderHTML = HeaderHTML.Replace(Resources2.ResolveString(475938579), Resources2.ResolveString(475938587));
        // The two replacements run after string.Format, so their targets are searched in the
        // finished header text, not in the raw template.
        HeaderHTML = HeaderHTML.Replace(Resources2.ResolveString(475926759), Resources2.ResolveString(475924685));

        // Цикл заполнения дат
        bool IsAnyBodyAdd = false;
        // Both ends are cut to their dates and the loop is inclusive, so a start at any time of
        // one day and an end on the next day give exactly two iterations. If the start is after
        // the end, the loop never runs and the empty-report template is used.
        DateTime day = startDay.Date;
        while (day <= finalDay.Date)
        {
            StringBuilder oneDayBuilder = new StringBuilder();
            bool isDayNotEmpty = false;

            // Find returns null for a day without a record. Such a day gets no sections and
            // appears only as an empty-day placeholder when the options ask for empty days.
            DayRecord Day = account.Entries().Find(day);

            // A day is rendered only when a record exists and either it is not empty or the
            // caller asked for empty days; the same isIncludeEmptyDays flag also forces every
            // section below to render even when its own list is empty.
            if (Day != null && !(Day.IsEmpty() && !isIncludeEmptyDays))
            {
                ConfigColumnList columns;

                // The meal table is built only when the day has entries or empty days are forced.
                // It sets isDayNotEmpty, which later decides whether the day gets a header.
                if (isShowMeals && (Day.GetTransactions().Count() > 0 || isIncludeEmptyDays))
                {
                    isDayNotEmpty = true;
                    // The nutrient column list from the profile drives the header, every entry
                    // row, every category total and the day total, so all rows have the same
                    // cells.
                    columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.NutrientColumns);

                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938563)));
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938615)));
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938605)), Resources2.ResolveString(475923633)));
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938756)), 15, Resources2.ResolveString(475923646)));
                    // Columns start at index 3; the note and amount cells are written separately
                    // before this loop.
                    for (int col = 3; col < columns.Count; col++)
                    {
                        Metric2 metric = (Metric2)Metric2.Metrics.FindByKey(columns.GetId(col));
                        // The same columnList filter is repeated in all four column loops. If one
                        // loop is changed without the others, rows get a different number of cells
                        // than the header.
                        if (columnList != null && columnList.Contains(metric)) continue;
                        oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938756)), 10,
                            string.Concat(metric.GetDisplayName(), Resources2.ResolveString(475938787), metric.GetTrait().GetDisplayName(), Resources2.ResolveString(475926759))));
                    }
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938799)));

                    // Categories come from the active document, not from the entries. An entry
                    // whose category matches none of them is never printed.
                    foreach (EntryCategory category in DiaryDocumentManager.GetActiveDocument().GetCategories())
                    {
                        // The category title row receives columns.Count - 1 as a template
                        // argument, computed from the full profile list, not from the filtered
                        // one.
                        oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938695)), columns.Count - 1, category.GetDisplayName()));
                        // For each category all of the day's entries are scanned again and only
                        // the matching ones become rows, so rows are grouped by category in the
                        // document's category order.
                        foreach (ActivityEntry entry in Day.GetTransactions())
                        {
                            if (entry.GetCategory() == category)
                            {
                                oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938751)));
                                // The entry note goes through EncodeText before it is placed into
                                // the markup.
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938389)), EncodeText(entry.GetNotes())));
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938380)),
                                    FormatValue(entry.GetAmount(), Amount.FromName(entry.GetUnit()))));
                                for (int col = 3; col < columns.Count; col++)
                                {
                                    Metric2 metric = (Metric2)Metric2.Metrics.FindByKey(columns.GetId(col));
                                    if (columnList != null && columnList.Contains(metric)) continue;
                                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938411)),
                                        FormatValue(entry.GetDetails().GetValue(metric), valueFormat)));
                                }
                                oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938306)));
                            }
                        }

                        // After a category's entries comes its total row, with values from the day
                        // totals for that category, using the same filtered columns.
                        oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938362)));
                        for (int col = 3; col < columns.Count; col++)
                        {
                            Metric2 metric = (Metric2)Metric2.Metrics.FindByKey(columns.GetId(col));
                            if (columnList != null && columnList.Contains(metric)) continue;
                            oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938515)),
                                FormatValue(Day.GetTotals().GetCategoryTotal(category).GetValue(metric), valueFormat)));
                        }
                        oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938501)));
                    }

                    // Итоги
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938558)));
                    for (int col = 3; col < columns.Count; col++)
                    {
                        Metric2 metric = (Metric2)Metric2.Metrics.FindByKey(columns.GetId(col));
                        if (columnList != null && columnList.Contains(metric)) continue;
                        oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938449)),
                            FormatValue(Day.GetTotals().GetTotal().GetValue(metric), valueFormat)));
                    }
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938436)));
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938493)));
                }

                // The energy block has the same gate as the meal table: it needs entries on the
                // day unless empty days are forced.
                if (isShowEnergy && (Day.GetTransactions().Count() > 0 || isIncludeEmptyDays))
                {
                    isDayNotEmpty = true;

                    // Main and activity values are rounded to whole numbers before summing. For
                    // example, 1999.6 becomes 2000.
                    Int32 ptMain = (int)System.Math.Round(account.GetAmount(Definition.Preset02, day));
                    Int32 ptActivity = (int)System.Math.Round(Day.GetAccruedIncome());
                    Int32 ptEat = -account.ComputeDuration();
                    Int32 ptFactor = 0;
                    // The Metric208 day total adds to the balance only when it differs from
                    // DiaryDocumentManager.ScaleFactor; otherwise ptFactor stays 0. When it is
                    // used, its rounded value is subtracted.
                    if (Day.GetTotals().GetTotal().GetValue(Metric2.Metric208) != DiaryDocumentManager.ScaleFactor)
                        ptFactor = -(int)System.Math.Round(Day.GetTotals().GetTotal().GetValue(Metric2.Metric208));
                    // Example: ptMain 2000, ptActivity 300, ptEat -1800 and ptFactor -250 give
                    // ptTotal 250.
                    Int32 ptTotal = ptMain + ptActivity + ptEat + ptFactor;
                    // Последний столбец
                    string sF = string.Empty;
                    string sSF = string.Empty;
                    // When the main value rounds to 0, the first and last cells both show the same
                    // resource string instead of numbers, though the middle three cells are still
                    // printed as numbers.
                    if (ptMain == 0)
                    {
                        sF = Resources2.ResolveString(475927876);
                        sSF = Resources2.ResolveString(475927876);
                    }
                    else
                    {
                        sF = ptMain.ToString();
                        sSF = ptTotal.ToString();
                    }

                    Aggregator overall = Day.GetTotals().GetTotal();
                    NutrientSummary summary = overall.GetSummary();

                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938131)));
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938119)),
                        sF, ptActivity, ptEat, ptFactor, sSF));
                    // The four day shares are rounded and the four account rates are printed as
                    // returned. Each of the eight values gets the same resource suffix, and the
                    // template receives them in this fixed order.
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938170)),
                        System.Math.Round(summary.GetSecondaryShare()) + Resources2.ResolveString(475938069),
                        System.Math.Round(summary.GetTertiaryShare()) + Resources2.ResolveString(475938069),
                        System.Math.Round(summary.GetPrimaryShare()) + Resources2.ResolveString(475938069),
                        System.Math.Round(summary.GetOtherShare()) + Resources2.ResolveString(475938069),
                        account.QuarterRate() + Resources2.ResolveString(475938069),
                        account.HalfRate() + Resources2.ResolveString(475938069),
                        account.ThirdRate() + Resources2.ResolveString(475938069),
                        account.WeeklyRate() + Resources2.ResolveString(475938069)));
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938077)));
                }

                // The nutrient table also needs entries on the day unless empty days are forced.
                if (isShowNutrients && (Day.GetTransactions().Count() > 0 || isIncludeEmptyDays))
                {
                    isDayNotEmpty = true;
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938099)));
                    Aggregator dayTotals = Day.GetTotals().GetTotal();
                    // This loop goes over every metric in Metric2.Metrics, not over the profile
                    // columns, so columnList and the column settings do not limit this table.
                    foreach (Metric2 metric in Metric2.Metrics)
                    {
                        float value = dayTotals.GetValue(metric);
                        // norm is the account's breakdown for this day, while target comes from
                        // GetAmountFor with no date, so only norm can change from day to day.
                        float norm = account.GetBreakdownAt(day).GetValue(metric);
                        float target = account.GetAmountFor(metric);
                        // All four texts start as the same placeholder string and are replaced
                        // only when the value and its reference are usable.
                        string targetText = Resources2.ResolveString(475938627);
                        string targetPercentText = Resources2.ResolveString(475938627);
                        string normText = Resources2.ResolveString(475938627);
                        string normPercentText = Resources2.ResolveString(475938627);
                        string cssClass = Resources2.ResolveString(475938088);
                        // A norm equal to ScaleFactor keeps the placeholder. Any other norm is
                        // shown as raw float text, not through valueFormat.
                        if (norm != DiaryDocumentManager.ScaleFactor)
                            normText = norm.ToString();
                        if (value != DiaryDocumentManager.ScaleFactor)
                        {
                            // A zero target is skipped to avoid dividing by it. Example: value 30
                            // against target 60 gives 50 percent.
                            if (target != 0f && target != DiaryDocumentManager.ScaleFactor)
                            {
                                targetText = string.Format(Resources2.ResolveString(475928625), target);
                                targetPercentText = string.Format(Resources2.ResolveString(475923330), value * 100f / target);
                            }
                            // The same zero guard applies to the norm. A norm equal to ScaleFactor
                            // also leaves the percent and the CSS class at their defaults.
                            if (norm != 0f && norm != DiaryDocumentManager.ScaleFactor)
                            {
                                float percent = value * 100f / norm;
                                normPercentText = string.Format(Resources2.ResolveString(475923330), percent);
                                // There are three bands: at most 100 percent keeps the default
                                // class, above 100 up to 110 gets a second class, and above 110 a
                                // third. Example: value 55 against norm 50 gives 110, the middle
                                // band.
                                if (percent <= 100f)
                                    cssClass = Resources2.ResolveString(475938088);
                                else if (percent <= 110f)
                                    cssClass = Resources2.ResolveString(475938261);
                                else
                                    cssClass = Resources2.ResolveString(475938248);
                            }
                        }
                        oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938302)),
                            metric.GetDisplayName(), FormatValue(value, valueFormat), metric.GetTrait().GetDisplayName(),
                            normText, cssClass, normPercentText, targetText, targetPercentText));
                    }
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938196)));
                }

                // The water table is gated on the day's transfer count rather than on its entries.
                if (isShowWater && (Day.GetTransfers().GetCount() > 0 || isIncludeEmptyDays))
                {
                    isDayNotEmpty = true;
                    // The columns variable is reused for the water column list from the profile.
                    // From here on it no longer holds the nutrient columns.
                    columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.WaterColumns);

                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938227)));
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938219)));
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937861)), Resources2.ResolveString(475927922)));
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937888)), 15, Resources2.ResolveString(475924705)));
                    // Water columns start at index 2. Each remaining id is looked up in
                    // FoodCategory.Registry and cast, and its display name heads the column.
                    for (int col = 2; col < columns.Count; col++)
                    {
                        FoodCategory category = (FoodCategory)FoodCategory.Registry.FindByKey(columns.GetId(col));
                        oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937888)), 10, category.GetDisplayName()));
                    }
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937795)));

                    // Each transfer becomes one row: an encoded prefix, its amount, then one cell
                    // per configured column.
                    foreach (CellFormat cell in Day.GetTransfers())
                    {
                        oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937855)));
                        oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938009)), EncodeText(cell.GetPrefix())));
                        oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475938036)), FormatValue(cell.GetAmount())));
                        for (int col = 2; col < columns.Count; col++)
                        {
                            FoodCategory category = (FoodCategory)FoodCategory.Registry.FindByKey(columns.GetId(col));
                            // The column's category picks which amount of the transfer is shown,
                            // and two of the cases also pass a unit. A category matching none of
                            // the six branches writes no cell, so that row comes out shorter than
                            // the header.
                            if (category == FoodCategory.Standard)
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937943)),
                                    FormatValue(cell.GetComputedAmount(), valueFormat)));
                            else if (category == FoodCategory.Metric)
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937943)),
                                    FormatValue(cell.GetSecondaryAmount(), valueFormat, Amount.FromName(cell.GetSecondaryUnit()))));
                            else if (category == FoodCategory.Unknown)
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937970)), cell.GetSuffix()));
                            else if (category == FoodCategory.Default)
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937943)),
                                    FormatValue(cell.GetMinimumAmount(), valueFormat)));
                            else if (category == FoodCategory.Other)
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937943)),
                                    FormatValue(cell.GetMaximumAmount(), valueFormat)));
                            else if (category == FoodCategory.Custom)
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937943)),
                                    FormatValue(cell.GetTertiaryAmount(), valueFormat, Amount.FromName(cell.GetTertiaryUnit()))));
                        }
                        oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937965)));
                    }

                    // The footer opens with the day's accrued expense. The loop below puts accrued
                    // income under the Standard column and an empty cell under every other column,
                    // keeping the footer as wide as the header.
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937609)),
                        FormatValue(Day.GetAccruedExpense(), valueFormat)));
                    for (int col = 2; col < columns.Count; col++)
                    {
                        FoodCategory category = (FoodCategory)FoodCategory.Registry.FindByKey(columns.GetId(col));
                        if (category == FoodCategory.Standard)
                            oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937632)),
                                FormatValue(Day.GetAccruedIncome(), valueFormat)));
                        else
                            oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937567))));
                    }
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937590)));
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937747)));
                }

                // The measurement block is gated on the day's balance count, unless empty days are
                // forced.
                if (isShowMeasurements && (Day.GetBalances().GetCount() > 0 || isIncludeEmptyDays))
                {
                    isDayNotEmpty = true;
                    oneDayBuilder.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937733)));
                    // Every registered definition gets a row, even when nothing was recorded for
                    // it today. Such a row shows the ScaleFactor value with Amount.None.
                    foreach (Definition definition in Definition.Registry)
                    {
                        Allocation current = Day.GetBalances().GetAllocation(definition);
                        float currentValue = DiaryDocumentManager.ScaleFactor;
                        Amount currentUnit = Amount.None;
                        float previousValue = DiaryDocumentManager.ScaleFactor;
                        Amount previousUnit = Amount.None;
                        float difference = 0f;
                        bool hasDifference = false;
                        if (current != null)
                        {
                            currentValue = current.GetValue();
                            currentUnit = Amount.FromName(current.GetUnitName());
                        }
                        DateTime prevDate = day.AddDays(-1);
                        // Two lookups use the previous date. FindEntry gives the record whose own
                        // date is printed, and FindValue gives the value compared. The date shown
                        // comes from the returned record, not from prevDate itself.
                        DayRecord previousDay = account.FindEntry(definition, prevDate);
                        Allocation previous = account.FindValue(definition, prevDate);
                        if (previous != null)
                        {
                            previousValue = previous.GetValue();
                            previousUnit = Amount.FromName(previous.GetUnitName());
                            if (current != null)
                            {
                                // The previous value is converted into today's unit before
                                // subtracting. Example: a previous value of 2 in a unit with base
                                // factor 1000, against today's unit with factor 1, becomes 2000,
                                // and the difference is today's value minus 2000.
                                previousValue = previousValue * previousUnit.ToBaseFactor() / currentUnit.ToBaseFactor();
                                previousUnit = currentUnit;
                                difference = currentValue - previousValue;
                                hasDifference = true;
                            }
                        }

                        // With an earlier record, the row shows its date plus either the signed
                        // difference in today's unit or a placeholder when no difference could be
                        // computed. Without one, both of those cells are placeholders.
                        if (previousDay != null)
                        {
                            if (hasDifference)
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937790)),
                                    definition.GetDisplayName(), FormatValue(currentValue, currentUnit), FormatValue(previousValue, previousUnit),
                                    string.Format(Resources2.ResolveString(475928016), previousDay.GetDate()),
                                    string.Format(valueFormat, difference) + Resources2.ResolveString(475928527) + currentUnit.GetDisplayName()));
                            else
                                oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937790)),
                                    definition.GetDisplayName(), FormatValue(currentValue, currentUnit), FormatValue(previousValue, previousUnit),
                                    string.Format(Resources2.ResolveString(475928016), previousDay.GetDate()),
                                    Resources2.ResolveString(475938627)));
                        }
                        else
                        {
                            oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937790)),
                                definition.GetDisplayName(), FormatValue(currentValue, currentUnit), FormatValue(previousValue, previousUnit),
                                Resources2.ResolveString(475938627), Resources2.ResolveString(475938627)));
                        }
                    }
                    // The closing part of the measurement block takes the day's accrued income as
                    // its only argument.
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937680)), Day.GetAccruedIncome()));
                }

                // Whitespace-only notes count as empty, so they render only when empty days are
                // forced, and then with empty text.
                if (isShowNote && (Day.GetNote().Trim() != string.Empty || isIncludeEmptyDays))
                {
                    isDayNotEmpty = true;
                    string noteText = string.Empty;
                    if (Day.GetNote().Trim() != string.Empty)
                    {
                        noteText = Day.GetNote();
                        // The note is HTML-encoded before the three replacements, so the user's
                        // own text is escaped but whatever the replacements insert reaches the
                        // page unescaped. Swapping this order would escape the inserted text too.
                        noteText = HttpUtility.HtmlEncode(noteText);
                        noteText = noteText.Replace(Resources2.ResolveString(475924689), Resources2.ResolveString(475937675));
                        noteText = noteText.Replace(Resources2.ResolveString(475937718), Resources2.ResolveString(475937725));
                        noteText = noteText.Replace(Resources2.ResolveString(475924696), Resources2.ResolveString(475937362));
                    }
                    oneDayBuilder.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937387)), noteText));
                }
            }

            // Сложение одного дня с основным отчетом
            if (isDayNotEmpty)
            {
                // The day header uses the account name, the report title from the options and the
                // day's date formatted by a resource format string. It is written only when at
                // least one section set isDayNotEmpty.
                MainDairies.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937301)), account.Name(), _ReportParams.GetTitle(),
                    string.Format(Resources2.ResolveString(475928016), day)));
                MainDairies.Append(oneDayBuilder.ToString());
                IsAnyBodyAdd = true;
            }
            // ..или пустой день
            else
            {
                // This placeholder depends on the include-empty-days option of the report, not on
                // the isIncludeEmptyDays argument, so it can appear even when the argument is
                // false.
                if (_ReportParams.GetIncludeEmptyDays())
                {
                    MainDairies.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937301)), account.Name(), _ReportParams.GetTitle(),
                        string.Format(Resources2.ResolveString(475928016), day)));
                    MainDairies.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937285)));
                    IsAnyBodyAdd = true;
                }
            }

            // Следующий день
            day = day.AddDays(1);
        }

        // Пустой вывод
        if (!IsAnyBodyAdd)
            MainDairies.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937329)));

        // The final page is a help-manager template filled with a resource string, the styled
        // header and the collected day blocks, in that order.
        string res = String.Format(DiaryDocumentManager.GetHelpManager().GetTemplate(Resources2.ResolveString(475937314)),
            Resources2.ResolveString(475928962), HeaderHTML, MainDairies.ToString());
        return res;
    }
}
