/// <summary>
/// уровни физической активности с коэффициентами для расчета нормы
/// </summary>
public sealed class ActivityLevel : NamedItem
{
    /// <summary>
    /// Multiplier applied when computing the norm. The built-in levels run from 1.2 to 1.725, and
    /// SetFactor can change it at run time.
    /// </summary>
    private float factor;

    public ActivityLevel(string name, string caption, float factor) : base(name, caption)
    {
        this.factor = factor;
        // Every instance registers itself, so constructing an extra level also makes it findable
        // through FindByName and GetByName.
        Registry.Add(this);
    }

    /// <summary>
    /// список всех уровней активности
    /// </summary>
    public static NameIndexedList Registry = new NameIndexedList();

    /// <summary>
    /// Static initializers run in textual order, so Registry already exists when these constructors
    /// call Registry.Add.
    /// </summary>
    public static ActivityLevel Sedentary = new ActivityLevel(Resources2.ResolveString(475933592), Resources2.ResolveString(475933568), 1.2f);
    public static ActivityLevel LightlyActive = new ActivityLevel(Resources2.ResolveString(475927552), Resources2.ResolveString(475933616), 1.375f);
    public static ActivityLevel ModeratelyActive = new ActivityLevel(Resources2.ResolveString(475933611), Resources2.ResolveString(475933267), 1.55f);
    public static ActivityLevel VeryActive = new ActivityLevel(Resources2.ResolveString(475933259), Resources2.ResolveString(475933299), 1.725f);

    public float GetFactor()
    {
        return factor;
    }

    public void SetFactor(float value)
    {
        factor = value;
    }

    /// <summary>
    /// Searches Registry by key through FindByKey, whereas GetByName searches through FindByName.
    /// </summary>
    public static ActivityLevel FindByName(string key)
    {
        return (ActivityLevel)Registry.FindByKey(key);
    }

    public static ActivityLevel GetByName(string name)
    {
        return (ActivityLevel)Registry.FindByName(name);
    }
}
