/*
 * On Awake adds logs with IDs 1 to 24 to the static list that log_PDA searches.
 */
using System.Collections.Generic;
using UnityEngine;

public class log_storage : MonoBehaviour {

   public static List<log> logs = new List<log>();

    void Awake ()
    {
        buildLogLogs(); 
	}

    private void buildLogLogs()
    {
        for (var i = 1; i <= 24; i++)
        {
            logs.Add(new log(i));
        }
    }
}
