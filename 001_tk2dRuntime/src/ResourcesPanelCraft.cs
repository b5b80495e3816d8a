/*
 * Converts scrap to fullerene at a rate set by scrap-count thresholds, and shows an indicator of
 * the current rate. ScrapConversion holds the thresholds and the luck factor as static state,
 * which ResourcesPanelCraft sets from its inspector values in Awake and fullereneConverter reads.
 * The panel shows the red icon below the first threshold, no icon between the thresholds, and the
 * blue icon at or above the second, refreshing on each scrap update.
 */
using UnityEngine;
using System;

public static class ScrapConversion
{
  public enum ScrapThreadhold
  {
    None = 0,
    One = 1,
    Two = 2,
  }

  private static int ScrapThreshold1;
  private static int ScrapThreshold2;
  private static float LuckFactor;

  public static void SetFactors(int scrapThreshold1, int scrapThreshold2, float luckFactor)
  {
    ScrapThreshold1 = scrapThreshold1;
    ScrapThreshold2 = scrapThreshold2;
    LuckFactor = luckFactor;
  }

  /// <summary>
  /// Checks the higher threshold first: with 1000 and 2000, 1500 scrap gives One and 2000 gives
  /// Two.
  /// </summary>
  public static ScrapThreadhold ThresholdFromScrapCount(int scrapAmount)
  {
    if(scrapAmount >= ScrapThreshold2)
    {
      return ScrapThreadhold.Two;
    }
    else if(scrapAmount >= ScrapThreshold1)
    {
      return ScrapThreadhold.One;
    }
    else
    {
      return ScrapThreadhold.None;
    }
  }

  /// <summary>
  /// With thresholds 1000 and 2000, 500 scrap remaps to 0.5 + 0.5 * 499 / 999 ≈ 0.75, giving 375.
  /// 1500 scrap gives 1500, and 2000 gives 2200. Below 5 scrap the result is 0.
  /// </summary>
  public static int FullereneCount(int scrapAmount)
  {
    if(scrapAmount < 5)
    {
      return 0;
    }

    switch(ThresholdFromScrapCount(scrapAmount))
    {
      case ScrapThreadhold.None:
      return Mathf.RoundToInt(scrapAmount * RemapVal(scrapAmount, 1, ScrapThreshold1, 0.5f, 1));
      case ScrapThreadhold.One:
      return scrapAmount;
      case ScrapThreadhold.Two:
      return Mathf.RoundToInt(scrapAmount * 1.1f);
      default:
      return 666;
    }
  }

  /// <summary>
  /// True with a chance of about LuckFactor, so 0.1 passes roughly one call in ten.
  /// </summary>
  public static bool ShouldGiveTreat()
  {
    return UnityEngine.Random.Range(0f, 1f) <= LuckFactor;
  }

  /// <summary>
  /// A linear, unclamped map of val from [fromStart, fromEnd] to [toStart, toEnd]. Equal ends give
  /// a step at fromEnd instead of a division by zero.
  /// </summary>
  private static float RemapVal(float val, float fromStart, float fromEnd, float toStart, float toEnd) 
  {
    if(fromStart == fromEnd)
    {
      return val >= fromEnd ? toEnd : toStart;
    }

    return toStart + (toEnd - toStart) * (val - fromStart) / (fromEnd - fromStart);
  }
}

public class ResourcesPanelCraft : MonoBehaviour
{


  public GameObject BlueUpIcon;
  public GameObject RedDownIcon;

  public int ScrapThreshold1 = 1000;
  public int ScrapThreshold2 = 2000;
  [Range(0,1)]
  public float LuckFactor = 0.1f;

  private void Awake()
  {
    // The shared static factors take this component's inspector values. The current scrap count is
    // then shown (zero without an inventory) before subscribing.
    ScrapConversion.SetFactors(ScrapThreshold1, ScrapThreshold2, LuckFactor);
    var inv = PlayerManager.GetPlayerInventory(0); 
    OnResourcesUpdated(ResourceType.Scrap, inv == null ? 0 : inv.GetResourceCount(ResourceType.Scrap));
    events_manager.ResourcesUpdated += OnResourcesUpdated;
  }

  private void OnDestroy()
  {
    events_manager.ResourcesUpdated -= OnResourcesUpdated;
  }

  private void OnResourcesUpdated(ResourceType type, int quantity)
  {
    // Other resource types are ignored.
    if(type != ResourceType.Scrap)
    {
      return;
    }

    var threshold = ScrapConversion.ThresholdFromScrapCount(quantity);
    switch (threshold)
    {
      case ScrapConversion.ScrapThreadhold.None:
        RedDownIcon.SetActive(true);
        BlueUpIcon.SetActive(false);
        break;
      case ScrapConversion.ScrapThreadhold.One:
        RedDownIcon.SetActive(false);
        BlueUpIcon.SetActive(false);
        break;
      case ScrapConversion.ScrapThreadhold.Two:
        RedDownIcon.SetActive(false);
        BlueUpIcon.SetActive(true);
        break;
    }
  }

}
