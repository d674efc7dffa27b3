using System;
using System.IO;
using ValteMex.Internationalization.Exceptions;
using ValteMex.Internationalization.Registrar;
using ValteMex.Internationalization.Tokens;
using Xunit;

namespace Base.Tests
{
    public class InternationalizationTests
    {
        private class Tokens : TokenSubstitutionBase
        {
            public static string Run(string text, TokenSubstitutionSequence sequence = TokenSubstitutionSequence.DisallowDeferrals)
            {
                return Parse(RootResourceManagerRegistrar.Instance, sequence, text);
            }
        }

        private static void RegisterCoreStrings()
        {
            // Loaded by path from the folder beside the tests, as a resource assembly of another part.
            RootResourceManagerRegistrar.Instance.Register("Core", RootResourceManagerRegistrar.CreateResourceManagerLazy(
                "ValteMex.Orion.Core.Strings.Resources, ValteMex.Orion.Core.Strings", ".",
                AppDomain.CurrentDomain.BaseDirectory, true));
        }

        [Fact]
        public void RegistryResolvesByIdAndKey()
        {
            RegisterCoreStrings();
            var registrar = RootResourceManagerRegistrar.Instance;

            Assert.True(registrar.ContainsId("core"));
            Assert.Equal("Up", registrar.GetResourceString("CORE", "StatusDesc_Up"));
            Assert.Null(registrar.GetResourceString("Core", "NoSuchKey"));
            Assert.Equal("{0} ms", registrar.SearchAll("TimeFormat_Ms", null));
            var missing = Assert.Throws<TokenSubstException>(() => registrar.GetResourceString("Nope", "StatusDesc_Up"));
            Assert.Equal(TokenSubstException.Reason.ResourceFileNotFound, missing.Cause);
            Assert.Equal("Menu_save_as_", registrar.CleanResxKey("Menu", "Save As.."));
        }

        [Fact]
        public void TokensAreSubstitutedInText()
        {
            RegisterCoreStrings();

            Assert.Equal("Node is Up; mail me@host {x}",
                Tokens.Run("Node is @{R=Core;K=StatusDesc_Up}; mail me@host {x}"));
            Assert.Equal("12.5 ms", Tokens.Run("@{R=Core;K=TimeFormat_Ms;0:f64=12.5}"));
            Assert.Equal("@{R=Core;K=StatusDesc_Up;D=late}",
                Tokens.Run("@{R=Core;K=StatusDesc_Up;D=late}", TokenSubstitutionSequence.AllowDeferrals));
            Assert.Equal("Up", Tokens.Run("@{R=Core;K=StatusDesc_Up;D=late}"));
            Assert.Equal("@{R=Core;K=StatusDesc_Up", Tokens.Run("@{R=Core;K=StatusDesc_Up"));
        }

        [Fact]
        public void TokensAcrossBlockBoundariesAreSubstituted()
        {
            RegisterCoreStrings();
            var pad = new string('x', 4090);

            Assert.Equal(pad + "Down!", Tokens.Run(pad + "@{R=Core;K=StatusDesc_Down}!"));
            Assert.Equal(new string('x', 4095) + "@Up", Tokens.Run(new string('x', 4095) + "@@{R=Core;K=StatusDesc_Up}"));
            Assert.Equal(new string('x', 4095) + "@", Tokens.Run(new string('x', 4095) + "@"));
        }

        [Fact]
        public void TextAfterTokenWhoseUnquotedValueHoldsAQuoteIsKept()
        {
            RegisterCoreStrings();

            Assert.Equal("Up, then the rest", Tokens.Run("@{R=Core;K=StatusDesc_Up;0=5\"}, then the rest"));
        }

        [Fact]
        public void BadTokenDataReportsValueSpecAndCause()
        {
            RegisterCoreStrings();

            var bad = Assert.Throws<TokenSubstException>(() => Tokens.Run("@{R=Core;K=TimeFormat_Ms;0:i32=abc}"));
            Assert.Equal(TokenSubstException.Reason.InvalidDataForOrdSpec, bad.Cause);
            Assert.IsType<FormatException>(bad.InnerException);
            Assert.StartsWith("Unable to parse token data 'abc' for ord '0', spec 'i32'", bad.Message);

            var gap = Assert.Throws<TokenSubstException>(() => Tokens.Run("@{R=Core;K=TimeFormat_Ms;0=a;2=b}"));
            Assert.Equal(TokenSubstException.Reason.InvalidStringFormatOrdinal, gap.Cause);
            var key = Assert.Throws<TokenSubstException>(() => Tokens.Run("@{R=Core;K=Nope}"));
            Assert.Equal(TokenSubstException.Reason.ResourceKeyNotFound, key.Cause);
        }
    }
}
