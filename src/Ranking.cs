/*
 * Shows an online leaderboard and sends scores to a remote ranking service after login. When
 * FacebookManager reports player data, a first login copies the id and name into Database and
 * posts the stored score, and the ranking is fetched 1.5 seconds later. JSON replies are written
 * into prebuilt UI rows by child index, with profile pictures loaded asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using SimpleJSON;
using System.Collections;

public class Ranking : MonoBehaviour
{
	/// <summary>
	/// Set to the most recently awakened Ranking, with no check for an earlier one.
	/// </summary>
	public static Ranking instance = null;

	public GameObject loginButton;
	public GameObject rankContent;
	public GameObject rankInfoField;
	public GameObject playerInfoField;
	public SpriteAtlas aslat;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Subscribed in Start and removed in OnDestroy, so a destroyed board never gets login
		// events.
		FacebookManager.onGetPlayerData += LoginComplete;
	}

	void OnDestroy()
	{
		FacebookManager.onGetPlayerData -= LoginComplete;
	}

	void LoginComplete()
	{
		string id = Database.instance.UserID;

		// An empty UserID means no account is stored yet; an existing id and name are kept as they
		// are.
		if (id == string.Empty)
		{
			id = FacebookManager.player.userID;
			Database.instance.UserName = FacebookManager.player.userName;
			Database.instance.UserID = id;
			StartCoroutine(PostScoreProgress(Database.instance.UserID, Database.instance.UserName, Database.instance.Score));
		}

		loginButton.SetActive(false);
		// Invoke finds GetRank by its name string, so renaming the method silently stops this
		// call.
		Invoke("GetRank", 1.5f);
	}

	public void GetRank()
	{
		StartCoroutine(GetRanking(Database.instance.UserID));
	}

	IEnumerator GetRanking(string id)
	{
		string url = "http://ranking.example/service/game/get_score.php";

		WWWForm form = new WWWForm();
		if (id != string.Empty)
		{
			form.AddField("userID", id);
		}
		form.AddField("count", 10);

		WWW www = new WWW(url, form);

		yield return www;

		// An empty reply leaves the panels unchanged and hidden.
		if (www.text != string.Empty)
		{
			JSONNode jsData = JSON.Parse(www.text);

			// Child slots are 0 position, 1 picture, 2 name, 3 country flag from the atlas by
			// lower-case code, and 4 score; "n0" adds group separators, so 12345 shows as "12,345"
			// under an English culture.
			playerInfoField.transform.GetChild(0).GetComponent<Text>().text = jsData["current_player"]["position"].AsInt.ToString();
			playerInfoField.transform.GetChild(2).GetComponent<Text>().text = jsData["current_player"]["name"].Value;
			playerInfoField.transform.GetChild(3).GetComponent<Image>().sprite = aslat.GetSprite(jsData["current_player"]["country"].Value.ToLower());
			playerInfoField.transform.GetChild(4).GetComponent<Text>().text = jsData["current_player"]["score"].AsInt.ToString("n0");
			LoadImage(id, playerInfoField.transform.GetChild(1).GetComponent<RawImage>());
			playerInfoField.SetActive(true);
			// Entry i fills row i, so rankContent must already hold a row for every returned
			// entry.
			for (int i = 0; i < jsData["list_player"].Count; i++)
			{
				rankContent.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = jsData["list_player"][i]["name"].Value;
				rankContent.transform.GetChild(i).GetChild(3).GetComponent<Image>().sprite = aslat.GetSprite(jsData["list_player"][i]["country"].Value.ToLower());
				rankContent.transform.GetChild(i).GetChild(4).GetComponent<Text>().text = jsData["list_player"][i]["score"].AsInt.ToString("n0");
				Transform playerInfo = rankContent.transform.GetChild(i);
				LoadImage(jsData["list_player"][i]["userID"].Value, playerInfo.GetChild(1).GetComponent<RawImage>());
				rankContent.transform.GetChild(i).gameObject.SetActive(true);
			}

			rankInfoField.SetActive(true);
		}

		www.Dispose();
		yield return null;
	}

	public void PostScore(int score)
	{
		StartCoroutine(PostScoreProgress(Database.instance.UserID, Database.instance.UserName, score));
	}

	void LoadImage(string id, RawImage img)
	{
		// Requests a 64 by 64 picture; if loading yields null, the image keeps its current
		// texture.
		string url = "https://graph.facebook.com" + GraphUtil.GetPictureQuery(id, 64, 64);
		StartCoroutine(GraphUtil.LoadImgEnumerator(url, (Texture2D pictureTexture) =>
		{
			if (pictureTexture != null)
			{
				img.texture = pictureTexture;
			}
		}));
	}

	IEnumerator PostScoreProgress(string id, string name, int score)
	{
		string url = "http://ranking.example/service/game/post_score.php";

		WWWForm form = new WWWForm();
		form.AddField("userID", id);
		form.AddField("name", name);
		form.AddField("score", score);
		form.AddField("authen_type", "fb");

		WWW www = new WWW(url, form);

		yield return www;

		if (www.text != string.Empty)
		{
			// The reply is only printed; nothing is updated from it.
			print(www.text);
		}

		www.Dispose();
		yield return null;
	}
}
