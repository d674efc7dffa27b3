/*
 * Loads string resources from assemblies into per-culture dictionaries and translates strings by
 * looking them up there. LoadResources loads each file through the assembly loader, then, for
 * every ".resources" manifest resource, asks the provider for a resource manager and copies its
 * string entries for each available culture into the shared _dictionary. Translate turns the input
 * into a token with the hashing helper and looks that token up in the culture's dictionary. Found
 * and missing results go through virtual decorators that add markers only while DebugTranslations
 * is on. Lookups for cultures never loaded add empty dictionaries rather than failing.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.I18n
{
  public class ResourceLoader : ITranslationProvider
  {
    private static readonly Log log = new Log();
    private readonly CultureInfo _defaultCulture;
    private readonly CultureInfo[] _availableCultures;
    /// <summary>
    /// Culture to (resource key to text); Translate looks up the hashed token of its input, so
    /// resource keys are expected in that token form.
    /// </summary>
    private readonly Dictionary<CultureInfo, Dictionary<string, string>> _dictionary;
    private readonly IAssemblyLoader assemblyLoader;
    private readonly IResourceManagerProvider resourceManagerProvider;

    /// <summary>
    /// Both public constructors chain to the private one, which creates the dictionary; ToArray
    /// takes a snapshot of the cultures, so later changes to the source sequence have no effect.
    /// </summary>
    public ResourceLoader(
      CultureInfo defaultCulture,
      IEnumerable<CultureInfo> availableCultures,
      IAssemblyLoader assemblyLoader,
      IResourceManagerProvider resourceManagerProvider
    ) : this()
    {
      this._defaultCulture = defaultCulture;
      this._availableCultures = availableCultures.ToArray();
      this.assemblyLoader = assemblyLoader;
      this.resourceManagerProvider = resourceManagerProvider;
    }

    /// <summary>
    /// Uses the built-in AssemblyLoader and ResourceManagerProvider instead of injected ones.
    /// </summary>
    public ResourceLoader(
      CultureInfo defaultCulture,
      IEnumerable<CultureInfo> availableCultures
    ) : this()
    {
      this._defaultCulture = defaultCulture;
      this._availableCultures = availableCultures.ToArray();
      this.assemblyLoader = new AssemblyLoader();
      this.resourceManagerProvider = new ResourceManagerProvider();
    }

    /// <summary>
    /// This field initializer runs for every constructor, so the hashing helper is always
    /// HashingHelper, even when other dependencies are injected.
    /// </summary>
    private readonly IHashingHelper hashingHelper = new HashingHelper();

    private ResourceLoader()
    {
      _dictionary = new Dictionary<CultureInfo, Dictionary<string, string>>();
    }

    /// <summary>
    /// Each path is handled on its own: an exception from one file is logged and the loop moves to
    /// the next, so one bad file does not stop the rest.
    /// </summary>
    public void LoadResources(string[] filePaths)
    {
      log.Verbose("Loading resource sets from culture resources.");

      foreach (var subPath in filePaths)
      {
        log.InfoFormat("Loading resources from '{0}' assembly.", subPath);
        try
        {
          var assembly = assemblyLoader.LoadAssembly(subPath);
          // Entries copied before an exception is thrown part way through stay in the
          // dictionaries.
          LoadResourcesInternal(assembly);
        }
        catch (MissingManifestResourceException ex)
        {
          log.Error("Assembly does not contain manifest.", ex);
        }
        catch (MissingSatelliteAssemblyException ex)
        {
          log.Error("Satellite assembly is not presented.", ex);
        }
        catch (NotSupportedException ex)
        {
          log.Error("Dynamic assembly do not contain resources.", ex);
        }
        catch (Exception ex)
        {
          log.Error("Resources could not be loaded.", ex);
        }
      }

      log.Verbose("The resource sets are loaded.");
    }

    /// <summary>
    /// Each ".resources" manifest resource is loaded for every available culture; "X.resources"
    /// becomes base name "X". Other manifest resources, such as images, are skipped.
    /// </summary>
    private void LoadResourcesInternal(_Assembly asm)
    {
      foreach (var baseName in asm.GetManifestResourceNames())
      {
        if (!baseName.EndsWith(".resources", StringComparison.Ordinal))
        {
          continue;
        }

        // Replace removes every occurrence of ".resources"; for example "App.Strings.resources"
        // gives base name "App.Strings".
        var resm = resourceManagerProvider.GetResourceManager(baseName.Replace(".resources", ""), asm);

        foreach (var culture in _availableCultures)
        {
          int itemsCount = DoLoadResources(resm, culture);
          log.Verbose($"Added '{itemsCount}' new resource items for '{culture.Name}' culture.");
        }
      }
    }

    /// <summary>
    /// Copies the string entries of one culture's resource set into that culture's dictionary and
    /// returns how many keys are new. Existing keys are overwritten, so the last resource or
    /// assembly loaded wins, and overwritten keys are not counted: with 10 keys before and 4
    /// strings of which 1 is already present, the dictionary ends with 13 and the method returns 3.
    /// </summary>
    private int DoLoadResources(IResourceManager resm, CultureInfo culture)
    {
      var cultureDictionary = GetOrCreateCultureDictionary(culture);
      var initialKeysCount = cultureDictionary.Keys.Count;

      // Because tryParents is true, a culture without its own satellite gets its parent's entries;
      // exceptions from this call, such as a missing manifest, reach the catch blocks in
      // LoadResources.
      var set = resm.GetResourceSet(culture, true, true);
      foreach (DictionaryEntry entry in set)
      {
        // Non-string values such as images or streams are skipped; the key cast assumes string
        // keys.
        if (entry.Value is string)
        {
          var key = (string)entry.Key;
          var value = (string)entry.Value;

          cultureDictionary[key] = value;
        }
      }
      // The count of the keys cannot be null. It can be equal to 0;
      return cultureDictionary.Keys.Count - initialKeysCount;
    }

    /// <summary>
    /// A null culture throws; an unknown culture gets a new empty dictionary added, so a lookup for
    /// a culture that was never loaded still enlarges _dictionary.
    /// </summary>
    private Dictionary<string, string> GetOrCreateCultureDictionary(CultureInfo culture)
    {
      if (culture == null)
      {
        throw new ArgumentNullException(nameof(culture));
      }

      Dictionary<string, string> rv;
      if (!_dictionary.TryGetValue(culture, out rv))
      {
        _dictionary.Add(culture, rv = new Dictionary<string, string>());
      }

      return rv;
    }

    /// <summary>
    /// Returns the live internal dictionary, so changes made by the caller change later
    /// translations.
    /// </summary>
    public IDictionary<string, string> GetAllResources(CultureInfo culture)
    {
      return GetOrCreateCultureDictionary(culture);
    }

    /// <summary>
    /// Virtual so subclasses can change the marking; in debug mode a found translation is wrapped
    /// in check marks.
    /// </summary>
    protected virtual string DecorateFoundString(string input)
    {
      if (DebugTranslations)
      {
        return $"✔ {input} ✔";
      }

      return input;
    }

    /// <summary>
    /// In debug mode an untranslated input is wrapped in cross marks, so missing entries stand out.
    /// </summary>
    protected virtual string DecorateMissingString(string input)
    {
      if (DebugTranslations)
      {
        return $"✘ {input} ✘";
      }

      return input;
    }

    public bool DebugTranslations { get; set; }

    public CultureInfo DefaultCulture
    {
      get { return _defaultCulture; }
    }
    
    public CultureInfo DetectedCulture { get; set; }

    /// <summary>
    /// Uses DefaultCulture, not DetectedCulture.
    /// </summary>
    public string Translate(string input)
    {
      return Translate(input, _defaultCulture);
    }

    public string TranslateIfNeeded(string input)
    {
      return TranslateIfNeeded(input, _defaultCulture);
    }

    /// <summary>
    /// Only strings wrapped as _t(...) are translated, with a case-insensitive prefix: "_t(Save)"
    /// has length 8, so Substring(3, 4) gives "Save". "_t()" translates the empty string, and any
    /// other input is returned unchanged.
    /// </summary>
    public string TranslateIfNeeded(string input, CultureInfo culture)
    {
      if (input == null)
      {
        throw new ArgumentNullException(nameof(input));
      }

      if (input.StartsWith("_t(", StringComparison.OrdinalIgnoreCase) && input.EndsWith(")"))
      {
        return Translate(input.Substring(3, input.Length - 4), culture);
      }

      return input;
    }

    /// <summary>
    /// The token comes from the untrimmed input, so surrounding whitespace changes the lookup; only
    /// a missing result is trimmed, while a found value is returned as stored.
    /// </summary>
    public string Translate(string input, CultureInfo culture)
    {
      if (input == null)
      {
        throw new ArgumentNullException(nameof(input));
      }

      if (culture == null)
      {
        throw new ArgumentNullException(nameof(culture));
      }

      var cultureDictionary = GetOrCreateCultureDictionary(culture);

      var token = hashingHelper.GetToken(input);
      if (cultureDictionary.ContainsKey(token))
      {
        return DecorateFoundString(cultureDictionary[token]);
      }

      return DecorateMissingString(input.Trim());
    }
  }
}
