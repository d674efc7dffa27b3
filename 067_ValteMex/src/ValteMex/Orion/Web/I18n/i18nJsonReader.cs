/*
 * Newtonsoft JSON text reader that swaps string values written as _t(...) for translations from
 * the provider while reading. ReadAsString and Read both send the current string through one
 * handler, which translates a match and writes the result back into the reader's current token
 * through a non-public SetToken method found by reflection, so Value agrees with the returned
 * text. The other ReadAs overrides pass their values through unchanged. Translation always uses
 * the provider's single-argument Translate, so no culture is chosen here.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace ValteMex.Orion.Web.I18n
{
  public class i18nJsonReader : JsonTextReader
  {
    private readonly ITranslationProvider _translationProvider;
    private readonly Action<JsonToken, object, bool> _setTokenInternal;

    public i18nJsonReader(
      System.IO.TextReader reader,
      ITranslationProvider translationProvider)
      : base(reader)
    {
      _translationProvider = translationProvider;

      // base.GetType() still returns the runtime type; the method is matched by name and exact
      // parameter types, and if none is found method stays null and the first translated string
      // fails when it is invoked.
      var method = base.GetType()
        .GetMethod("SetToken",
          BindingFlags.Instance | BindingFlags.NonPublic,
          null,
          new[] { typeof(JsonToken), typeof(object), typeof(bool) },
          null
        );

      // Each call goes through MethodInfo.Invoke with a boxed argument array, so every translated
      // string costs one reflective call.
      _setTokenInternal = (token, value, thisShouldBeFalse) =>
      {
        method.Invoke(this, new[] { token, value, thisShouldBeFalse });
      };
    }

    public override bool Read()
    {
      // base.Read runs first so TokenType and Value describe the token just read before
      // translation looks at them.
      var rv = base.Read();
      HandleTranslation();
      return rv;
    }

    private void HandleTranslation()
    {
      switch (TokenType)
      {
        case JsonToken.String:
          // The handler's return value is dropped here; a translation reaches the caller through
          // the token that SetToken has replaced.
          HandleTranslation((string)Value);
          break;
        case JsonToken.Bytes:
          HandleTranslation((byte[])Value);
          break;
      }
    }

    public override int? ReadAsInt32()
    {
      var rv = base.ReadAsInt32();
      return HandleTranslation(rv);
    }

    /// <summary>
    /// Pass-through hooks: integers, byte arrays, decimals and dates are never translated.
    /// </summary>
    private int? HandleTranslation(int? rv)
    {
      return rv;
    }

    public override String ReadAsString()
    {
      var rv = base.ReadAsString();
      return HandleTranslation(rv);
    }

    private String HandleTranslation(String rv)
    {
      // Same rule as TranslateIfNeeded: "_t(Hello)" becomes Translate("Hello"), while null and
      // unwrapped strings pass through unchanged.
      if (rv != null &&
          rv.StartsWith("_t(", StringComparison.OrdinalIgnoreCase) &&
          rv.EndsWith(")", StringComparison.OrdinalIgnoreCase))
      {
        var translation = _translationProvider.Translate(rv.Substring(3, rv.Length - 4));
        _setTokenInternal(JsonToken.String, translation, false);
        return translation;
      }

      return rv;
    }

    public override Byte[] ReadAsBytes()
    {
      var rv = base.ReadAsBytes();
      return HandleTranslation(rv);
    }

    private byte[] HandleTranslation(byte[] rv)
    {
      return rv;
    }

    public override decimal? ReadAsDecimal()
    {
      var rv = base.ReadAsDecimal();
      return HandleTranslation(rv);
    }

    private decimal? HandleTranslation(decimal? rv)
    {
      return rv;
    }

    public override DateTime? ReadAsDateTime()
    {
      var rv = base.ReadAsDateTime();
      return HandleTranslation(rv);
    }

    private DateTime? HandleTranslation(DateTime? dateTime)
    {
      return dateTime;
    }

    public override DateTimeOffset? ReadAsDateTimeOffset()
    {
      var rv = base.ReadAsDateTimeOffset();
      return HandleTranslation(rv);
    }

    private DateTimeOffset? HandleTranslation(DateTimeOffset? rv)
    {
      return rv;
    }
  }
}
