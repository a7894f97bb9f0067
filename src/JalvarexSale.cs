/*
 * Loads a remote XML sale list once at start. For every /moregames/sale node whose status is
 * non-zero and whose link contains this app's identifier, it passes the node's proportion to
 * game_controller.OnEnableSale.
 */
using UnityEngine;
using System.Collections;
using System.Xml; //for using Xml files

public class JalvarexSale : MonoBehaviour 
{
	string IdGame ;

	void Start  () {
        StartCoroutine (LoadXML ());
	}

    IEnumerator LoadXML() 
    {
        IdGame = Application.identifier;

        WWW www = new WWW ("https://config.example/sale/android.xml");
        yield return www;

		if (www.text != "Page not found" && www.text != string.Empty) {
			XmlDocument xmlDoc = new XmlDocument ();
			// With no resolver, LoadXml does not fetch external entities or DTDs named in the
			// downloaded text.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml (www.text);
			XmlNodeList nodes = xmlDoc.SelectNodes ("/moregames/sale");
			if (nodes != null) {
				foreach (XmlNode node in nodes) {

					if (int.Parse (node ["status"].InnerText) != 0 && node ["link"].InnerText.Contains (IdGame)) {
                        game_controller.current.OnEnableSale (int.Parse (node ["proportion"].InnerText)); //giam gia IAP
					}
				}
			} else {
				Debug.Log (" something else!");
			}
		} else {
			print("don't load!");
		}

    }
}
