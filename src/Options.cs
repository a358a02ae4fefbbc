/*
 * Holds two sets of named options. Each constructor adds the new instance to its own class's
 * static registry, and the static instances fill that registry when the class is first
 * initialized. Lookups by code go through the registry and cast the result to the class.
 */
using System;

public sealed class SchedulePreset : NamedItem
{
  private int startDays;
  private int endDays;
  private int predictionDays;
  private int maxPredictionDays;

  /// <summary>
  /// Parameters arrive in the order end, prediction, max prediction, start. For example, Standard
  /// gives Limit 60, Interval 15, Step 25 and Offset 0.
  /// </summary>
  public SchedulePreset(string id, string description, int endDays, int predictionDays, int maxPredictionDays, int startDays) : base(id, description) {
    this.endDays = endDays;
    this.predictionDays = predictionDays;
    this.maxPredictionDays = maxPredictionDays;
    this.startDays = startDays;
    registry.Add(this);
  }

  /// <summary>
  /// This must stay above the static instances: static initializers run in textual order, so the
  /// registry has to exist before the first constructor calls registry.Add.
  /// </summary>
  public static NameIndexedList registry = new NameIndexedList();

  /// <summary>
  /// None and Disabled hold -1 in all four values but register under different ids.
  /// </summary>
  public static SchedulePreset None=new SchedulePreset("Never","Never",-1,-1,-1,-1);
  public static SchedulePreset Standard = new SchedulePreset("Weekly", "Weekly", 60, 15, 25, 0);
  public static SchedulePreset Extended = new SchedulePreset("Monthly", "Monthly", 40, 30, 30, 0);
  public static SchedulePreset Disabled = new SchedulePreset("AnyTime", "AnyTime", -1, -1, -1, -1);

  public static SchedulePreset FindByName(String code) {
    return (SchedulePreset)registry.FindByKey(code);
  }
  public static SchedulePreset GetOrAdd(String id) {
    return (SchedulePreset)registry.FindByName(id);
  }

  public int Limit() { return endDays; }
  public void Limit(int value) { endDays = value; }
  public int Interval() { return predictionDays; }
  public void Interval(int value) { predictionDays = value; }
  public int Step() { return maxPredictionDays; }
  public void Step(int value) { maxPredictionDays = value; }
  public int Offset() { return startDays; }
  public void Offset(int value) { startDays = value; }
}

public sealed class IntervalOption : NamedItem {
  private int def;
  
  public IntervalOption(String id, String description, int def)
    : base(id, description) {
    this.def = def;
    registry.Add(this);
  }

  /// <summary>
  /// As above, this is declared before the instances so that their constructors find a registry to
  /// add to.
  /// </summary>
  public static NameIndexedList registry = new NameIndexedList();

  public static IntervalOption Off = new IntervalOption("Hours", "Hours", 0);
  public static IntervalOption Every1Minute = new IntervalOption("Days", "Days", 1);
  public static IntervalOption Every2Minutes = new IntervalOption("Foods", "Foods", 2);
  public static IntervalOption Every3Minutes = new IntervalOption("Dishes", "Dishes", 3);
  public static IntervalOption Every5Minutes = new IntervalOption("Calories", "Calories", 5);
  public static IntervalOption Every10Minutes = new IntervalOption("Weight", "Weight", 10);
  public static IntervalOption Every30Minutes = new IntervalOption("Fat", "Fat", 30);
  public static IntervalOption Every60Minutes = new IntervalOption("BodyFat", "BodyFat", 60);


  public static IntervalOption FindByName(String code) {
    return (IntervalOption)registry.FindByKey(code);
  }
  public static IntervalOption GetOrAdd(String id) {
    return (IntervalOption)registry.FindByName(id);
  }

  /// <summary>
  /// Returns the number given at construction, for example 5 for Every5Minutes.
  /// </summary>
  public int Minutes() { return def; }
}
