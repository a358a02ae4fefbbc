/// <summary>
/// The shares, in percent, of the energy (Metric208) that come from fat (9 kcal/g),
/// carbohydrate (4 kcal/g), protein (4 kcal/g) and alcohol (7 kcal/g).
/// </summary>
public sealed class NutrientSummary
{
	private float fat;
	private float carbohydrate;
	private float protein;
	private float alcohol;

	public NutrientSummary(Aggregator values)
	{
		float energy = values.GetValue(Metric2.Metric208);
		fat = Share(values.GetValue(Metric2.Metric204), 9f, energy);
		carbohydrate = Share(values.GetValue(Metric2.Metric205), 4f, energy);
		protein = Share(values.GetValue(Metric2.Metric203), 4f, energy);
		alcohol = Share(values.GetValue(Metric2.Metric221), 7f, energy);
	}

	private static float Share(float grams, float energyPerGram, float energy)
	{
		if (grams == DiaryDocumentManager.ScaleFactor || energy == DiaryDocumentManager.ScaleFactor || energy == 0f)
			return 0f;
		return grams * energyPerGram * 100f / energy;
	}

	public float GetPrimaryShare()
	{
		return fat;
	}

	public float GetSecondaryShare()
	{
		return carbohydrate;
	}

	public float GetTertiaryShare()
	{
		return protein;
	}

	public float GetOtherShare()
	{
		return alcohol;
	}
}
