/*
 * At start, fills a text box with the things the player likes and hates, judged by the sign of
 * each score weight on Player.instance. A zero weight puts a type in neither list. InteriorDesign
 * appears in both: a positive weight likes nice furniture and hates modest furniture, and a
 * negative weight does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class Help : MonoBehaviour
{
	public Text text;

    // Start is called before the first frame update
    void Start()
    {
		string likesText = "Things I like:\n";

		// Only strictly positive weights count as liked, and the hate checks below need strictly
		// negative ones.
		if (Player.instance.scoreWeights[Item.ItemType.Social] > 0.0f)
			likesText += "-Neighbors\n";
		if(Player.instance.scoreWeights[Item.ItemType.InteriorDesign] > 0.0f)
			likesText += "-Nice furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] < 0.0f)
			likesText += "-Modest furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.Pet] > 0.0f)
			likesText += "-Animals\n";
		if (Player.instance.scoreWeights[Item.ItemType.Garden] > 0.0f)
			likesText += "-Flowers\n";
		if (Player.instance.scoreWeights[Item.ItemType.Decoration] > 0.0f)
			likesText += "-Decorations\n";
		if (Player.instance.scoreWeights[Item.ItemType.Entertainment] > 0.0f)
			likesText += "-Electronics\n";

		string hatesText = "Things I hate:\n";

		if (Player.instance.scoreWeights[Item.ItemType.Social] < 0.0f)
			hatesText += "-Neighbors\n";
		if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] < 0.0f)
			hatesText += "-Nice furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.InteriorDesign] > 0.0f)
			hatesText += "-Modest furnitures\n";
		if (Player.instance.scoreWeights[Item.ItemType.Pet] < 0.0f)
			hatesText += "-Animals\n";
		if (Player.instance.scoreWeights[Item.ItemType.Garden] < 0.0f)
			hatesText += "-Flowers\n";
		if (Player.instance.scoreWeights[Item.ItemType.Decoration] < 0.0f)
			hatesText += "-Decorations\n";
		if (Player.instance.scoreWeights[Item.ItemType.Entertainment] < 0.0f)
			hatesText += "-Electronics\n";

		// Family, Bed and Generic weights never appear in either list.
		text.text = likesText + "\n\n" + hatesText;
    }
}
