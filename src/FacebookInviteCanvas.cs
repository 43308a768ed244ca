/*
 * Requests the player's friend list and turns it into an id-to-name map. FindFriends starts the
 * asynchronous request. OnGetFriendsComplete reads the result as a Hashtable whose data entry is
 * an ArrayList of friend tables, logs each entry and passes the finished map to CreateVisualList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class FacebookInviteCanvas : MonoBehaviour
{
    public string inviteMsgKey;
    public string title;

    public void FindFriends()
    {
        Prime31.Facebook.instance.getFriends(OnGetFriendsComplete);
        Debug.Log("FACEBOOK COMBO AL BUSCAR AMIGOS: Buscando");
    }

    void OnGetFriendsComplete(string error, object result)
    {
        Debug.Log("FACEBOOK COMBO AL BUSCAR AMIGOS: Se completo la busqueda " + error);

        List<string> array = new List<string>();
        Dictionary<string, string> friendsInfo = new Dictionary<string, string>();
        // When an error string is returned, the callback logs it and stops before reading the
        // result.
        if (error != null)
        {
            Debug.Log("Error= {0} " + error);
            return;
        }

        Prime31.Utils.logObject(result);

        var dict = result as Hashtable;
        var data = dict["data"] as ArrayList;

        Debug.Log("FACEBOOK COMBO AL BUSCAR AMIGOS: " + data.Count);

        for (int i = 0; i < data.Count; i++)
        {
            Hashtable friendEntry = data[i] as Hashtable;
            foreach (var k in friendEntry.Keys)
            {
                Debug.Log("FACEBOOK COMBO AL BUSCAR AMIGOS: " + k);
            }
            string id = "";
            string name = "";

            // Each friend entry needs id and name keys; a missing key yields null, and ToString on
            // null throws.
            id = friendEntry["id"].ToString();
            name = friendEntry["name"].ToString();

            array.Add(id);
            // Dictionary.Add throws if the same id appears twice in the data.
            friendsInfo.Add(id, name);

            Debug.Log("ID = {0} " + id);
        }

        CreateVisualList(friendsInfo);
    }

    private void CreateVisualList(Dictionary<string, string> friends)
    {
    }
}
