/*
 * Loads a catalogue of apps and their store builds from a JSON text resource into two static
 * tables, then answers lookups against it by app short name and build name. GetAllApps is the
 * entry to the cache: while the app list is empty it parses the resource. Parsing fills
 * BuildsRelation.AllBuilds, which pairs full and free build names, and AllAppsData, which holds
 * per-app records. Id lookups take the running build from ApplicationBase.Current, map it through
 * its relation to a full or free build name, and prefer a record's RedirectId over its Id. GetApps
 * turns an app's related or other list into icon, name and id records for one store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Boomlagoon.JSON;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.MoreGames
{
  public class AppData
  {
    /// <summary>
    /// Passed to Resources.Load, so the asset must be a text asset reachable under that name in a
    /// Resources folder.
    /// </summary>
    public const string AppsDataJson = "AppsData";

    /// <summary>
    /// Filled lazily by ReadAddsData. If the resource is missing it stays empty, and every
    /// GetAllApps call tries to load it again.
    /// </summary>
    private static readonly List<AppData> AllAppsData = new List<AppData>();
    public string ShortName { get; set; }
    public AppBuildData DefaultData { get; set; }
    /// <summary>
    /// Keyed by build name: every property of an app's JSON object other than "shortName" and
    /// "default" becomes an entry.
    /// </summary>
    public readonly Dictionary<string, AppBuildData> StoreDatas = new Dictionary<string, AppBuildData>();

    public static string GetId()
    {
      var currAppName = ApplicationBase.Current.ShortName;
      return GetIdByShortName(currAppName);
    }

    public static string GetAnalyticsId()
    {
      var data = GetAppBuildData(ApplicationBase.Current.ShortName);
      return data == null ? string.Empty : data.AnalyticsId;
    }

    public static string GetIdByShortName(string shortName)
    {
      var data = GetAppBuildData(shortName);
      return data == null ? string.Empty : data.Id;
    }

    /// <summary>
    /// Uses the running build's name. It returns null, with a warning, when either the app or that
    /// build is unknown.
    /// </summary>
    public static AppBuildData GetAppBuildData(string shortName)
    {
      string buildName = ApplicationBase.Current.BuildName;
      return GetAppBuildData(shortName, buildName);
    }

    public static AppBuildData GetAppBuildData(string shortName, string buildName)
    {
      // With duplicate short names, the first app in the catalogue wins.
      var appData = GetAllApps().FirstOrDefault(a => a.ShortName == shortName);
      if (appData == null)
      {
        Debug.LogWarning("Can not find app in AppData.");
        return null;
      }

      if (!appData.StoreDatas.ContainsKey(buildName))
      {
        Debug.LogWarning("Can not find build " + buildName);
        return null;
      }

      return appData.StoreDatas[buildName];
    }

    private static string GetIdOrRedirectId(string appShortName, string buildName)
    {
      var appsData = GetAllApps();
      var appData = appsData.Find(a => a.ShortName == appShortName);

      // An app not in the catalogue, an empty build name, or a build the app has no record for,
      // gives an empty id.
      if (appData == null || string.IsNullOrEmpty(buildName) || !appData.StoreDatas.ContainsKey(buildName))
        return string.Empty;

      var data = appData.StoreDatas[buildName];
      var id = data.Id;
      // A non-empty RedirectId replaces the record's own Id.
      if (!string.IsNullOrEmpty(data.RedirectId))
        id = data.RedirectId;

      return id;
    }

    public static string GetVersionId(string appShortName, Func<BuildsRelation, string> relation)
    {
      var buildName = ApplicationBase.Current.BuildName;
      // AllBuilds is filled by ReadAddsData, so GetAllApps here loads the catalogue before the
      // relation lookup.
      if (BuildsRelation.AllBuilds.Count == 0)
        GetAllApps();

      if (!BuildsRelation.AllBuilds.ContainsKey(buildName))
        return string.Empty;

      var buildRelation = BuildsRelation.AllBuilds[buildName];

      // The selector picks the Full or Free build name of the running build's relation. For
      // example, running "b-free" whose relation has Full "b-full" looks up the target app's
      // "b-full" record.
      var storeBuildName = relation.Invoke(buildRelation);

      return GetIdOrRedirectId(appShortName, storeBuildName);
    }

    public static string GetFullVersionId(string appShortName)
    {
      return GetVersionId(appShortName, relation => relation.Full);
    }

    public static string GetFreeVersionId(string appShortName)
    {
      return GetVersionId(appShortName, relation => relation.Free);
    }

    public static string GetFullVersionId()
    {
      var appShortName = ApplicationBase.Current.ShortName;

      return GetFullVersionId(appShortName);
    }

    public static IEnumerable<AppBuildData> GetRelatedApps()
    {
      var currApp = ApplicationBase.Current.ShortName;
      var store = ApplicationBase.Current.BuildName;

      return GetApps(currApp, store, a => a.RelatedApps);
    }

    public static IEnumerable<AppBuildData> GetOtherApps()
    {
      var currApp = ApplicationBase.Current.ShortName;
      var store = ApplicationBase.Current.BuildName;

      return GetApps(currApp, store, a => a.OtherApps);
    }

    /// <summary>
    /// Returns null rather than an empty sequence when the current app is unknown or the store name
    /// is empty.
    /// </summary>
    public static IEnumerable<AppBuildData> GetApps(string currentApp, string store,
      Func<AppBuildData, List<string>> byRaletions)
    {
      var apps = GetAllApps();
      var appData = apps.Find(a => a.ShortName == currentApp);
      if (appData == null)
      {
        Debug.LogError("Can not find application:'" + currentApp + "' Insert correct shortName for Application.");
        return null;
      }

      if (string.IsNullOrEmpty(store))
      {
        Debug.LogError("Insert correct store name for Application.");
        return null;
      }

      List<string> defaultAppNames = byRaletions.Invoke(appData.DefaultData);
      List<string> storeAppnames = new List<string>();
      if (appData.StoreDatas.ContainsKey(store))
        storeAppnames = byRaletions.Invoke(appData.StoreDatas[store]);

      // The store's own list wins only when it is non-empty. For example, a store list of [] falls
      // back to the default list, and no list at all gives an empty result.
      List<string> useAppNames = storeAppnames != null && storeAppnames.Count > 0 ? storeAppnames : defaultAppNames ?? new List<string>();

      List<AppBuildData> result = new List<AppBuildData>();

      foreach (string app in useAppNames)
      {
        var appD = apps.Find(a => a.ShortName == app);
        if (appD == null)
        {
          Debug.LogError("Can not find app: " + app);
          continue;
        }

        // The store check sits inside the loop, so an unknown store logs once per listed app and
        // yields an empty result.
        if (!BuildsRelation.AllBuilds.ContainsKey(store))
        {
          Debug.LogError("Can not find store: " + store);
          continue;
        }

        var fullVersionName = BuildsRelation.AllBuilds[store].Full;
        var freeVersionName = BuildsRelation.AllBuilds[store].Free;

        // The id prefers the free build's record, while the name and icon prefer the default
        // record and then the full build.
        var id = GetId(appD, fullVersionName, freeVersionName);

        var name = GetName(appD, fullVersionName, freeVersionName);

        var icon = GetIcon(appD, fullVersionName, freeVersionName);
        var data = new AppBuildData() {Icon = icon, Name = name, Id = id};
        // An app is kept only when all three fields are non-empty. For example, an app with no
        // record for either build gets an empty id and is dropped with a warning.
        if (!string.IsNullOrEmpty(data.Icon) && !string.IsNullOrEmpty(data.Id) && !string.IsNullOrEmpty(data.Name))
          result.Add(data);
        else
          Debug.LogWarning("Incorrect app data: icon=" + data.Icon + " id=" + data.Id + " name=" + data.Name +
                           " Maybe this application is not published in this store.");
      }
      return result;
    }

    /// <summary>
    /// Icon order: default record, then the full build, then the free build; null when none has
    /// one.
    /// </summary>
    private static string GetIcon(AppData appData, string fullVersionName, string freeVersionName)
    {
      if (!string.IsNullOrEmpty(appData.DefaultData.Icon))
        return appData.DefaultData.Icon;
      if (!string.IsNullOrEmpty(fullVersionName) && appData.StoreDatas.ContainsKey(fullVersionName) && !string.IsNullOrEmpty(appData.StoreDatas[fullVersionName].Icon))
        return appData.StoreDatas[fullVersionName].Icon;
      if (!string.IsNullOrEmpty(freeVersionName) && appData.StoreDatas.ContainsKey(freeVersionName))
        return appData.StoreDatas[freeVersionName].Icon;
      return null;
    }

    /// <summary>
    /// Same order as GetIcon: the default name, then the full build's name if non-empty, then the
    /// free build's name as stored, which may be null or empty.
    /// </summary>
    private static string GetName(AppData appData, string fullVersionName, string freeVersionName)
    {
      if (!string.IsNullOrEmpty(appData.DefaultData.Name))
        return appData.DefaultData.Name;
      if (!string.IsNullOrEmpty(fullVersionName) && appData.StoreDatas.ContainsKey(fullVersionName) && !string.IsNullOrEmpty(appData.StoreDatas[fullVersionName].Name))
        return appData.StoreDatas[fullVersionName].Name;
      if (!string.IsNullOrEmpty(freeVersionName) && appData.StoreDatas.ContainsKey(freeVersionName))
        return appData.StoreDatas[freeVersionName].Name;
      return null;
    }

    /// <summary>
    /// The free build's record is used first and the full build's only when the free one is absent.
    /// The first record found wins even if its Id is empty, and its RedirectId overrides the Id.
    /// </summary>
    private static string GetId(AppData appData, string fullVersionName, string freeVersionName)
    {
      AppBuildData appBuilsData;
      if (!string.IsNullOrEmpty(freeVersionName) && appData.StoreDatas.ContainsKey(freeVersionName))
        appBuilsData = appData.StoreDatas[freeVersionName];
      else if (!string.IsNullOrEmpty(fullVersionName) && appData.StoreDatas.ContainsKey(fullVersionName))
        appBuilsData = appData.StoreDatas[fullVersionName];
      else
        return string.Empty;

      string id = appBuilsData.Id;
      if (!string.IsNullOrEmpty(appBuilsData.RedirectId))
        id = appBuilsData.RedirectId;

      return id;
    }

    public static List<AppData> GetAllApps()
    {
      if (AllAppsData.Count == 0)
        ReadAddsData();
      return AllAppsData;
    }

    private static void ReadAddsData()
    {
      // The cast yields null both when no asset exists and when the asset is not a TextAsset.
      var jsonAsset = Resources.Load(AppsDataJson) as TextAsset;
      if (jsonAsset == null)
      {
        Debug.LogError("Can not find AppsDataJson:" + AppsDataJson);
        return;
      }

      var jsonObject = JSONObject.Parse(jsonAsset.text);

      // Dictionary.Add throws on a repeated key, so each full or free build name may appear only
      // once across all relations.
      BuildsRelation.AllBuilds.Clear();
      // The JSON must use this exact key.
      var buildsRelations = jsonObject.GetArray("buldsRelations");
      foreach (var brelation in buildsRelations)
      {
        // A single relation object is stored under both its full and its free name, so either
        // build name finds the same pair.
        var relation = new BuildsRelation();
        JSONObject obj = brelation.Obj;
        if (obj.ContainsKey("full"))
        {
          var key = obj["full"].Str;
          relation.Full = key;
          relation.Platform = obj["platform"].Str;
          relation.StoreName = obj["storeName"].Str;
          BuildsRelation.AllBuilds.Add(key, relation);
        }

        if (obj.ContainsKey("free"))
        {
          var key = obj["free"].Str;
          relation.Free = key;
          relation.Platform = obj["platform"].Str;
          relation.StoreName = obj["storeName"].Str;
          BuildsRelation.AllBuilds.Add(key, relation);
        }
      }

      var apps = jsonObject.GetArray("apps");
      AllAppsData.Clear();
      foreach (var appJson in apps)
      {
        var appData = new AppData();
        var json = appJson.Obj;

        var shortName = json["shortName"].Str;
        appData.ShortName = shortName;

        // Every app object needs "shortName" and "default"; any other key is treated as a build
        // record.
        JSONObject jsonDefault = json["default"].Obj;
        appData.DefaultData = ParsBuldData(jsonDefault);

        foreach (var keyJsonPair in json)
        {
          var storeName = keyJsonPair.Key;
          if (storeName != "shortName" && storeName != "default")
            appData.StoreDatas.Add(storeName, ParsBuldData(keyJsonPair.Value.Obj));
        }
        AllAppsData.Add(appData);
      }
    }

    /// <summary>
    /// Keys absent from the object leave their fields unset, so OtherApps, RelatedApps or Promo can
    /// be null; GetApps tolerates null lists.
    /// </summary>
    private static AppBuildData ParsBuldData(JSONObject jsonObject)
    {
      var data = new AppBuildData();
      if (jsonObject.ContainsKey("id"))
        data.Id = jsonObject["id"].Str;

      if (jsonObject.ContainsKey("icon"))
        data.Icon = jsonObject["icon"].Str;

      if (jsonObject.ContainsKey("name"))
        data.Name = jsonObject["name"].Str;

      if (jsonObject.ContainsKey("redirectId"))
        data.RedirectId = jsonObject["redirectId"].Str;

      if (jsonObject.ContainsKey("otherApps"))
      {
        JSONArray array = jsonObject["otherApps"].Array;
        data.OtherApps = (from b in array select b.Str).ToList();
      }

      if (jsonObject.ContainsKey("relatedApps"))
      {
        JSONArray array = jsonObject["relatedApps"].Array;
        data.RelatedApps = (from b in array select b.Str).ToList();
      }

      if (jsonObject.ContainsKey("analyticsId"))
        data.AnalyticsId = jsonObject["analyticsId"].Str;

      if (jsonObject.ContainsKey("promo"))
      {
        JSONArray array = jsonObject["promo"].Array;
        data.Promo = (from b in array select b.Str).ToList();
      }

      return data;
    }
  }
}
