using UnityEngine;
using UnityEngine.UI;

public class Help : MonoBehaviour
{
	public Text text;

    // Start is called before the first frame update
    void Start()
    {
		string trueText = "Things I like:\n";

		if (Player.instance.scoreWeights[Item.ItemType.Social] > 0.0f)
			trueText += "-Neighbors\n";
		// Interior design is shown both ways: a positive weight likes nice furniture and hates
		// modest, a negative weight the reverse.
		if(Player.instance.scoreWeights[Item.ItemType.InteriorDesign] > 0.0f)
			trueText += "-Nice furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] < 0.0f)
			trueText += "-Modest furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.Pet] > 0.0f)
			trueText += "-Animals\n";
		if (Player.instance.scoreWeights[Item.ItemType.Garden] > 0.0f)
			trueText += "-Flowers\n";
		if (Player.instance.scoreWeights[Item.ItemType.Decoration] > 0.0f)
			trueText += "-Decorations\n";
		if (Player.instance.scoreWeights[Item.ItemType.Entertainment] > 0.0f)
			trueText += "-Electronics\n";

		string falseText = "Things I hate:\n";

		if (Player.instance.scoreWeights[Item.ItemType.Social] < 0.0f)
			falseText += "-Neighbors\n";
		if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] < 0.0f)
			falseText += "-Nice furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] > 0.0f)
			falseText += "-Modest furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.Pet] < 0.0f)
			falseText += "-Animals\n";
		if (Player.instance.scoreWeights[Item.ItemType.Garden] < 0.0f)
			falseText += "-Flowers\n";
		if (Player.instance.scoreWeights[Item.ItemType.Decoration] < 0.0f)
			falseText += "-Decorations\n";
		if (Player.instance.scoreWeights[Item.ItemType.Entertainment] < 0.0f)
			falseText += "-Electronics\n";

		text.text = trueText + "\n\n" + falseText;
    }
}
