/*
 * Static helpers shared across the program: shell recent-document calls, random strings, a colour
 * for how far a value falls short of its target, date arithmetic for report periods, list-box item
 * moves, form centring, date comparison, float parsing and formatting, and body measures. The
 * parsing and formatting helpers map blank text to DiaryDocumentManager.ScaleFactor as the unset
 * marker. GetDateRange picks a start and end, AdjustWeekRange widens them to whole weeks or
 * months, and CountDaysWithRecords walks the days and reports each period to a DayVisitor. The
 * measure helpers check their inputs first and, when asked, show a warning box naming each failed
 * input before returning 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

public sealed class Utils
{
    /// <summary>
    /// Public constructor; every member except ZeroIfUnset is static.
    /// </summary>
    public Utils()
    {
    }

    #region WinApi Imports

    /// <summary>
    /// Both overloads bind to the same shell32 entry point; the flags argument tells the shell
    /// which form the second argument takes.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "SHAddToRecentDocs")]
    public static extern void AddToRecentDocs(uint flags, [MarshalAs(UnmanagedType.LPWStr)] string path);

    [DllImport("shell32.dll", EntryPoint = "SHAddToRecentDocs")]
    public static extern void AddToRecentDocs(uint flags, IntPtr pidl);

    #endregion WinApi Imports

    #region Constants, Variables

    //A single GlobalRandomNumberGenerator for any whom need it ; )
    public static System.Random random = new System.Random();
    /// <summary>
    /// Shared by RandomString, which clears it at the start of each call.
    /// </summary>
    private static System.Text.StringBuilder builder = new System.Text.StringBuilder();

    #endregion Constants, Variables

    public static void AddToRecentDocs(string iAppPathname)
    {
        // Forwards to the string overload with the fixed flag value 3.
        AddToRecentDocs(3u, iAppPathname);
    }

    /// <summary>
    /// Each of the iLength characters is picked independently from iSourceKeyword, so repeats are
    /// possible; iLength 0 returns an empty string, and an empty iSourceKeyword makes the indexing
    /// throw.
    /// </summary>
    public static string RandomString(int iLength, string iSourceKeyword)
    {
        builder.Length = 0;

        for (int iIndex = 0; iIndex < iLength; iIndex++)
        {
            int lpBlindCharIndex = random.Next(iSourceKeyword.Length);

            builder.Append(iSourceKeyword[lpBlindCharIndex]);
        }

        return builder.ToString();
    }

    /// <summary>
    /// Black means no warning: either value is unset, or the value meets or exceeds the
    /// expectation. Otherwise the relative shortfall picks the colour: with expectation 100, a
    /// value of 95 gives -0.05 and Orange, while 80 gives -0.2 and Red.
    /// </summary>
    public static System.Drawing.Color GetRangeColor(float lpValue, float lpExpectation)
    {
        if (lpExpectation == DiaryDocumentManager.ScaleFactor || lpValue == DiaryDocumentManager.ScaleFactor)
            return Color.Black;

        if (lpValue >= lpExpectation)
            return Color.Black;

        float lpDrop = (lpValue - lpExpectation) / lpExpectation;

        if (lpDrop >= -.1) //-- [-.1, 0]
            return Color.Orange;

        return Color.Red;
    }

    /// <summary>
    /// محاسبهٔ بازهٔ تاریخ برای گزینهٔ انتخاب شده
    /// </summary>
    public static void GetDateRange(ref System.DateTime start, ref System.DateTime end, LookupItem range)
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.DateTimeFormatInfo format = culture.DateTimeFormat;

        // Every branch works from the local DateTime.Now, so start and end keep the current time
        // of day. Unlisted ranges, and the first and last branches without an active document,
        // leave start and end as passed in.
        System.DateTime date = DateTime.Now;

        if (range == LookupItem.Breakfast)
        {
            //- حالت نمایش بدون تغییرات

            if (DiaryDocumentManager.GetActiveDocument() != null)
            {
                start = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
                end = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
            }

            return;
        }

        if (range == LookupItem.Lunch)
        {
            //- روز جاری

            start = date;
            end = date;

            return;
        }

        if (range == LookupItem.Dinner)
        {
            //- روز قبلی

            start = date.AddDays(-1);
            end = date.AddDays(-1);

            return;
        }

        if (range == LookupItem.Snack)
        {
            //- هفتهٔ جاری
            while (date.DayOfWeek != format.FirstDayOfWeek) date = date.AddDays(-1);
            // The loop steps back day by day to the culture's first day of the week, so start is
            // that day of the current week and end falls six days later.
            start = date;
            end = date.AddDays(6);

            return;
        }

        if (range == LookupItem.Water)
        {
            //- ماه جاری
            date = date.AddDays(-date.Day + 1);
            // date was moved to day 1 of this month; one month later minus a day is this month's
            // last day.
            start = date;
            date = date.AddMonths(1);
            date = date.AddDays(-1);
            end = date;

            return;
        }

        if (range == LookupItem.Exercise)
        {
            //- هفتهٔ قبلی
            date = date.AddDays(-7);
            while (date.DayOfWeek != format.FirstDayOfWeek) date = date.AddDays(-1);
            // Going back 7 days and then to the first day of the week gives the previous week's
            // first day.
            start = date;
            end = date.AddDays(6);

            return;
        }

        if (range == LookupItem.Male)
        {
            //- ماه قبلی
            date = date.AddMonths(-1);
            // AddMonths(-1) clamps to a shorter month's last day when needed, and stepping back by
            // the day number minus one then reaches that month's 1st.
            date = date.AddDays(-date.Day + 1);
            start = date;
            date = date.AddMonths(1);
            date = date.AddDays(-1);
            end = date;

            return;
        }

        if (range == LookupItem.Female)
        {
            //- هفت روز گذشته

            end = date;
            // Seven days counting today, from today minus 6 through today; the two branches below
            // follow the same pattern for 30 and 60 days.
            date = date.AddDays(-6);
            start = date;

            return;
        }

        if (range == LookupItem.Metric)
        {
            //- سی روز گذشته

            end = date;
            date = date.AddDays(-29);
            start = date;

            return;
        }

        if (range == LookupItem.Imperial)
        {
            //- شصت روز گذشته

            end = date;
            date = date.AddDays(-59);
            start = date;

            return;
        }

        if (range == LookupItem.Moderate)
        {
            //- دوره برنامه‌ریزی

            if (DiaryDocumentManager.GetActiveDocument() == null)
                return;

            Account iPlan = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();

            // The records at positions 0 and Count-1 give the span. end is pushed to now when it
            // lies in the past, and an account without records gives now for both.
            if (iPlan.Entries().Count() > 0)
            {
                DayRecord iMenu = iPlan.Entries().ItemAt(0);
                start = iMenu.GetDate();

                iMenu = iPlan.Entries().ItemAt(iPlan.Entries().Count() - 1);
                end = iMenu.GetDate();

                if (end < DateTime.Now)
                    end = DateTime.Now;
            }
            else
            {
                start = DateTime.Now;
                end = DateTime.Now;
            }

            return;
        }
    }

    /// <summary>
    /// گسترش بازهٔ تاریخ تا مرز هفته یا ماه
    /// </summary>
    public static void AdjustWeekRange(ref System.DateTime start, ref System.DateTime end, ItemType type)
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.DateTimeFormatInfo format = culture.DateTimeFormat;

        //- نخست تاریخ آغاز را آماده کن

        if (type == ItemType.WeekRange) //- شمارش سررسید بر اساس هفته
        {
            while (start.DayOfWeek != format.FirstDayOfWeek)
                start = start.AddDays(-1);

            // Last day of the week as a DayOfWeek number: with Monday (1) first, (1 + 6) % 7 = 0,
            // Sunday; with Sunday (0) first, the result is 6, Saturday.
            int lpLastDayInWeek = ((int)format.FirstDayOfWeek + 6) % 7;

            while ((int)end.DayOfWeek != lpLastDayInWeek)
                end = end.AddDays(1);
        }
        else if (type == ItemType.MonthRange) //- شمارش سررسید بر اساس ماه
        {
            // start moves to day 1 of its month. end moves one month on and then back by its new
            // day number, landing on the last day of its original month: the 15th becomes the 15th
            // of the next month, then 15 days earlier. From a 31st followed by a 30-day month,
            // AddMonths clamps to the 30th, and going back 30 days gives the same result.
            start = start.AddDays(-(start.Day - 1));
            end = end.AddMonths(1);
            end = end.AddDays(-end.Day);
        }
    }

    /// <summary>
    /// شمارش دورهٔ برنامه‌ریزی
    /// </summary>
    public static int CountDaysWithRecords(Account account, DateTime start, DateTime end, ItemType type, DayVisitor visitor)
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.DateTimeFormatInfo format = culture.DateTimeFormat;

        // isEmpty records whether the current period has had any record yet, and it is reset after
        // each period is closed.
        bool isEmpty = true;
        int count = 0;

        DateTime lpPivotDate = start;

        // Compares the date part of the pivot with end, so end's own date is included even when
        // end carries a time of day.
        while (lpPivotDate.Date <= end)
        {
            DayRecord iMenu = account.Entries().Find(lpPivotDate);

            if (iMenu != null)
            {
                isEmpty = false;

                visitor.AccumulateValues(lpPivotDate, iMenu);
            }

            // The pivot moves first, so the checks below look at the day after the one just
            // visited. A period closes when that next day starts a new week (the culture's first
            // day) or a new month, or when it passes end.
            lpPivotDate = lpPivotDate.AddDays(1);

            bool lpContinue = false;

            if (type == ItemType.Day)
                lpContinue = true;
            else if (type == ItemType.WeekRange && lpPivotDate.DayOfWeek == format.FirstDayOfWeek)
                lpContinue = true;
            else if (type == ItemType.MonthRange && lpPivotDate.Day == 1)
                lpContinue = true;

            if (lpContinue || lpPivotDate.Date > end)
            {
                // ApplyPercentages receives the day after the period and whether the period had no
                // records. With ItemType.Day, every visited day closes its own period, so the
                // count equals the number of days walked.
                visitor.ApplyPercentages(lpPivotDate, isEmpty);

                count++;

                isEmpty = true;
            }
        }

        // The number of periods reported to the visitor.
        return count;
    }

    /// <summary>
    /// انتقال یک آیتم در جعبهٔ فهرستی به بالا
    /// </summary>
    public static void MoveCheckedItemUp(CheckedListBox listBox)
    {
        int index = listBox.SelectedIndex;

        if (index != -1)
        {
            // Items inserted into a CheckedListBox start unchecked, so the check state is read
            // first and set again at the new index; the top item does not move.
            bool isChecked = listBox.GetItemChecked(index);
            object item = listBox.SelectedItem;

            if (index != 0)
            {
                listBox.Items.RemoveAt(index);
                listBox.Items.Insert(index - 1, item);
                listBox.SelectedIndex = index - 1;
                listBox.SetItemChecked(index - 1, isChecked);
            }
        }
    }

    /// <summary>
    /// انتقال یک آیتم در جعبهٔ فهرستی به پایین
    /// </summary>
    public static void MoveCheckedItemDown(CheckedListBox listBox)
    {
        int index = listBox.SelectedIndex;

        if (index != -1)
        {
            bool isChecked = listBox.GetItemChecked(index);
            object item = listBox.SelectedItem;

            // The last item cannot move further down.
            if (index != listBox.Items.Count - 1)
            {
                listBox.Items.RemoveAt(index);
                listBox.Items.Insert(index + 1, item);
                listBox.SelectedIndex = index + 1;
                listBox.SetItemChecked(index + 1, isChecked);
            }
        }
    }

    /// <summary>
    /// انتقال یک آیتم در جعبهٔ فهرستی به بالا
    /// </summary>
    public static void MoveItemUp(ListBox listBox)
    {
        int index = listBox.SelectedIndex;

        if (index != -1)
        {
            // Same move without a check state; nothing happens with no selection or at the top.
            object item = listBox.SelectedItem;

            if (index != 0)
            {
                listBox.Items.RemoveAt(index);
                listBox.Items.Insert(index - 1, item);
                listBox.SelectedIndex = index - 1;
            }
        }
    }

    /// <summary>
    /// انتقال یک آیتم در جعبهٔ فهرستی به پایین
    /// </summary>
    public static void MoveItemDown(ListBox listBox)
    {
        int index = listBox.SelectedIndex;

        if (index != -1)
        {
            object item = listBox.SelectedItem;

            if (index != listBox.Items.Count - 1)
            {
                listBox.Items.RemoveAt(index);
                listBox.Items.Insert(index + 1, item);
                listBox.SelectedIndex = index + 1;
            }
        }
    }

    /// <summary>
    /// میانچین کردن فرم در مرکز محیط کاری
    /// </summary>
    public static void CenterOnScreen(System.Windows.Forms.Form form)
    {
        // Uses the primary screen's full bounds, whichever screen the form is on.
        Rectangle iScreenRectangle = Screen.PrimaryScreen.Bounds;
        Rectangle lpFormRectangle = form.Bounds;

        form.Location = new Point(
            (iScreenRectangle.Width - lpFormRectangle.Width) / 2,
            (iScreenRectangle.Height - lpFormRectangle.Height) / 2);
    }

    /// <summary>
    /// مقایسه تاریخ
    /// </summary>
    public static int CompareDates(System.DateTime first, System.DateTime second)
    {
        // Packs year, month and day into one number that orders like the date, e.g. year Y, month
        // 3 and day 7 give Y*10000 + 307; the time of day is ignored.
        int lpFirstDateInt = first.Year * 10000 + first.Month * 100 + first.Day;
        int lpSecondDateInt = second.Year * 10000 + second.Month * 100 + second.Day;

        if (lpFirstDateInt > lpSecondDateInt)
            return 1;

        if (lpFirstDateInt < lpSecondDateInt)
            return -1;

        return 0;
    }

    /// <summary>
    /// بازگشت ارقام داخل یک رشتهٔ شکل
    /// </summary>
    public static float ParseFloatOrDefault(string text)
    {
        // Blank or unparsable text yields the ScaleFactor unset marker, and parse errors are
        // swallowed; parsing follows the current culture.
        float lpResult = DiaryDocumentManager.ScaleFactor;

        text = text.Trim();

        if (text != string.Empty)
        {
            try
            {
                lpResult = float.Parse(text);
            }
            catch (Exception)
            {
            }
        }

        return lpResult;
    }

    public static float ParseFloatOrZero(string text)
    {
        // Same as ParseFloatOrDefault, but falls back to 0.
        float lpResult = 0;

        text = text.Trim();

        if (text != string.Empty)
        {
            try
            {
                lpResult = float.Parse(text);
            }
            catch (Exception)
            {
            }
        }

        return lpResult;
    }

    public static string FormatFloat(float value)
    {
        string lpResult = string.Empty;

        // The unset marker formats as an empty string, and any other value uses its default
        // ToString.
        if (value != DiaryDocumentManager.ScaleFactor)
        {
            lpResult = value.ToString();
        }

        return lpResult;
    }

    /// <summary>
    /// بازگشت وضعیت صحت اطلاعات وزن، قد و سن توسط کاربر
    /// </summary>
    public static bool ValidateInputs(bool isMale, double weight, double height, float age, ActivityLevel activityLevel, bool showMessage)
    {
        string lpMessage;

        // Valid only when age is at least 18 and weight and height are positive; with showMessage
        // set, the warning adds a resource line for each failing input.
        if (age >= 18 && weight > 0 && height > 0)
        {
            return true;
        }
        else
        {
            if (showMessage)
            {
                lpMessage = Resources2.ResolveString(475933520);
                if (age < 18) lpMessage += Resources2.ResolveString(475933562);
                if (weight <= 0) lpMessage += Resources2.ResolveString(475933546);
                if (height <= 0) lpMessage += Resources2.ResolveString(475933440);

                MessageBox.Show(DiaryDocumentManager.GetMainFrame(), lpMessage, Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return false;
        }
    }

    /// <summary>
    /// محاسبهٔ نیازهای روزانه
    /// </summary>
    public static double CalculateBasalRate(bool isMale, double weight, double height, float age, ActivityLevel activityLevel, bool showMessage)
    {
        // Returns 0 when ValidateInputs fails. Weight enters divided by 1000, e.g. male, weight
        // 70000, height 175, age 30, factor 1: 66 + 959 + 875 - 204 = 1696.
        if (ValidateInputs(isMale, weight, height, age, activityLevel, showMessage))
        {
            if (isMale)
            {
                //Men: BMR = 66 + ( 13.7 x weight in kg ) + ( 5 x height in cm ) - ( 6.8 x age in years )
                return (66 + 13.7 * weight / 1000 + 5 * height - 6.8 * age) * activityLevel.GetFactor();
            }
            else
            {
                //Women: BMR = 655 + ( 9.6 x weight in kg ) + ( 1.8 x height in cm ) - ( 4.7 x age in years )
                return (655 + 9.6 * weight / 1000 + 1.8 * height - 4.7 * age) * activityLevel.GetFactor();
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// بازگشت جاگزاری جرم بدن ( وزن تقسیم بر قد مربع )
    /// </summary>
    public static double CalculateBmi(double weight, double height, bool showMessage)
    {
        string lpMessage;

        // Weight is divided by 1000 and height by 100, e.g. 70000 and 175 give 70 / (1.75 × 1.75)
        // ≈ 22.86; a non-positive input returns 0 after the optional warning.
        if (weight > 0 && height > 0)
        {
            //Mass in kg / (height in meter squared)

            return weight / 1000 / (height / 100 * (height / 100));
        }
        else
        {
            if (showMessage)
            {
                lpMessage = Resources2.ResolveString(475933502);
                if (weight <= 0) lpMessage += Resources2.ResolveString(475933546);
                if (height <= 0) lpMessage += Resources2.ResolveString(475933440);

                MessageBox.Show(DiaryDocumentManager.GetMainFrame(), lpMessage, Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return 0;
        }
    }

    /// <summary>
    /// بازگشت وزن از روی جرم بدن و قد
    /// </summary>
    public static double BmiToWeight(double bmi, double height)
    {
        // Inverse of CalculateBmi in the same units: 22.86 at height 175 gives about 70000.
        return bmi * 1000 * (height / 100) * (height / 100);
    }

    /// <summary>
    /// محاسبهٔ درصد چربی بدن
    /// </summary>
    public static double CalculateEgfr(float age, double weight, double waist, bool isMale, bool showMessage)
    {
        // Weight and waist are divided by the Pounds and Inches base factors before the checks, so
        // both the checks and the formula see the divided values; the result is a percentage of
        // that weight.
        weight /= Amount.Pounds.ToBaseFactor();
        waist /= Amount.Inches.ToBaseFactor();

        if (age >= 18 && weight > 0 && waist > 0)
        {
            if (isMale)
                return (-98.42 + 4.15 * waist - 0.082 * weight) * 100 / weight;
            else
                return (-76.76 + 4.15 * waist - 0.082 * weight) * 100 / weight;
        }
        else
        {
            if (showMessage)
            {
                string lpMessage = Resources2.ResolveString(475933658);
                if (age < 18) lpMessage += Resources2.ResolveString(475933562);
                if (weight <= 0) lpMessage += Resources2.ResolveString(475933546);
                if (waist <= 0) lpMessage += Resources2.ResolveString(475933689);

                MessageBox.Show(DiaryDocumentManager.GetMainFrame(), lpMessage, Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return 0;
        }
    }

    /// <summary>
    /// An instance method, so it needs a Utils object; it maps the ScaleFactor unset marker to 0
    /// and passes any other value through.
    /// </summary>
    public float ZeroIfUnset(float value)
    {
        if (value == DiaryDocumentManager.ScaleFactor) return 0;

        return value;
    }
}
