/*
 * Builds the list of cross-promotions to show and hands them out in rotation. After Start records
 * the platform, a successful silent ping triggers a location lookup, which sets displayByLocation.
 * Only after that does it download the server's list of active promotion names. Those names filter
 * the designs held in DesignData. Until that download is filtered, the list is empty and
 * GetNextPromotion returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CrossPromotionManager : MonoBehaviour
{


    /// <summary>
    /// This index is advanced before each read, so the first call returns index 1 when there are
    /// two or more entries.
    /// </summary>
    private int currentPromotionIndex = 0;

    private List<CrossPromotionDesign> crossPromotions = new List<CrossPromotionDesign>();

    private string CROSS_PROMOTION_AVAILABILITY_LINK = "https://promotions.example/set/CrossPromotions.txt";

    private static string LOCATION_URL_API = "https://freegeoip.app/json/";
    public string currentLocation = "None";
    private bool isAndroid = false;
    private bool isIos = false;
    public string currentState = "None";

    private bool displayByLocation = false;

    public void Start()
    {
        isIos = Application.platform == RuntimePlatform.IPhonePlayer;
        // Every platform other than iOS, including the editor, is treated as Android when
        // filtering.
        isAndroid = !isIos;
        ComputeLocalPromotionsItems();
    }



    /// <summary>
    /// This is the shape JsonUtility maps the server text onto: an object with a Promo array whose
    /// entries carry a Name.
    /// </summary>
    [Serializable]
    private struct CrossPromotionData
    {
        public CrossPromotionInfo[] Promo;
    }

    [Serializable]
    private struct CrossPromotionInfo
    {
        public string Name;
    }

    public CrossPromotionDesign GetNextPromotion()
    {

        if (crossPromotions == null || crossPromotions.Count == 0)
        {
            return null;
        }

        currentPromotionIndex++;

       
        // Modulo keeps the growing index inside the list, so with 3 entries successive calls
        // return indices 1, 2, 0, 1 and so on.
        return crossPromotions[currentPromotionIndex % crossPromotions.Count];
    }



    private void ComputeLocalPromotionsItems()
    {
        // The failure callback does nothing, so the list stays empty.
        GameManager.Instance.SilentPingService(() =>
        {

            StartCoroutine(GetLocation(() =>
            {
                // This runs only after the location result has set displayByLocation, which the
                // server filter reads.
                StartCoroutine("GetServerAvailability");

            }));

           
        },
        () =>
        {
            return;
        });



    }

    private void GenerateOfflineGifs()
    {

        crossPromotions = new List<CrossPromotionDesign>();
        foreach (CrossPromotionDesign promo in DesignData.Instance.Settings.crossPromotionDesign)
        {
            // && binds tighter than ||, so a design is skipped when it is switched off for the
            // device's platform.
            if (!promo.useAndroid && isAndroid || !promo.useIos && isIos)
            {
                continue;
            }

            crossPromotions.Add(promo);
        }
    }

    private void GetCrossPromotionAvailabilityFromServer(string _json)
    {

        Debug.LogError("Got json: " + _json);
        CrossPromotionData data = JsonUtility.FromJson<CrossPromotionData>(_json);

        crossPromotions.Clear();
        
        List<string> listNames = new List<string>();

        foreach (var p in data.Promo)
        {
            listNames.Add(p.Name);
        }

        foreach (CrossPromotionDesign promo in DesignData.Instance.Settings.crossPromotionDesign)
        {
           
            
            // Matching is by serverName, and the result keeps DesignData's order, not the
            // server's.
            if (listNames.Contains(promo.serverName))
            {
                // A skillz design also needs displayByLocation to be true. If the location request
                // failed, that flag is still false, so such designs are dropped.
                if (!promo.useAndroid && isAndroid || !promo.useIos && isIos || (promo.skillz && !displayByLocation))
                {
                    continue;
                }

                crossPromotions.Add(promo);
            }
        }
        Debug.LogError("Res " + crossPromotions.Count);
    }


    private IEnumerator GetServerAvailability()
    {
       

        UnityWebRequest www = UnityWebRequest.Get(CROSS_PROMOTION_AVAILABILITY_LINK);
        yield return www.SendWebRequest();
        // On failure the list is left as it was, which after startup means empty.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError("[CrossPromotionManager] Error request: " + www.error);
        }
        else
        {
            GetCrossPromotionAvailabilityFromServer(www.downloadHandler.text);
        }
    }


    IEnumerator GetLocation(Action _onComplete)
    {
        UnityWebRequest www = UnityWebRequest.Get(LOCATION_URL_API);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError("[Location] Error getting location " + www.error);
            // Completion still fires on error so the server request proceeds, and the location
            // fields keep the value "None".
            _onComplete?.Invoke();
        }
        else
        {
            var location = SimpleJSON.JSON.Parse(www.downloadHandler.text);
            if (location["country_code"] != null)
            {
                currentLocation = (string)location["country_code"];
            }
            if (location["region_code"] != null)
            {
                currentState = (string)location["region_code"];
            }
            Debug.LogError("We have: " + currentLocation + " - " + currentState);
            // Countries in the exclude list block display. For US devices, the region code is also
            // checked, so US with a listed region gives false.
            if (!DesignData.Instance.Settings.countriesToExcludeCP.Contains(currentLocation))
            {
                displayByLocation = true;
                if (currentLocation == "US")
                {
                    Debug.LogError("It's from US!");
                    if (DesignData.Instance.Settings.statesNotToDisplayCP.Contains(currentState))
                    {
                        displayByLocation = false;
                    }
                    else
                    {
                        displayByLocation = true;
                    }
                }
                else
                {
                    displayByLocation = true;
                }
            }
            else
            {
                displayByLocation = false;
            }
            if (_onComplete != null)
            {
                _onComplete();
            }
            Debug.LogError("[Location] Updated! Display Promotion " + displayByLocation);
        }
    }

}
