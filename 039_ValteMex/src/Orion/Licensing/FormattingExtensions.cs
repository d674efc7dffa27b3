/*
 * Turns licensing objects into readable text: a principal with its roles, collections of
 * assignments, consumers, identities and features, a whole license store, and a lease package. The
 * collection overloads return an empty string for null and join each item's own ToString text. The
 * larger formats replace empty sections with NONE through DefaultIfEmpty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Claims;

using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing.LocalLeases;

using static System.Environment;
using static System.String;
using static System.StringComparison;

namespace ValteMex.Orion.Licensing
{
    internal static class FormattingExtensions
    {
        /// <summary>
        /// Only null and "" count as empty; a whitespace-only string is returned as is.
        /// </summary>
        public static string DefaultIfEmpty(this string source, string defaultValue)
        {
            return !IsNullOrEmpty(source) ? source : defaultValue;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException", Justification = "Null Check Handled")]
        public static string Format(this ClaimsPrincipal principal)
        {
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal));
            }

            // Role claims are those whose type matches each identity's RoleClaimType, ignoring
            // case. Blank values are dropped and the rest are quoted, so Admin and User give
            // 'Admin', 'User'.
            var roles = principal.Identities.SelectMany(identity => identity.Claims.Where(claim => claim.Type.Equals(identity.RoleClaimType, OrdinalIgnoreCase))).Select(claim => claim.Value).Where(role => !IsNullOrWhiteSpace(role)).Select(role => $"'{role}'").ToArray();
            // With no roles the text reads 'Invariant' instead of nothing.
            var rolesFiltered = Join(", ", roles).DefaultIfEmpty("'Invariant'");

            return $"[Name: '{principal.Identity.Name}', Roles: {rolesFiltered}]";
        }

        public static string Format(this IEnumerable<LicenseAssignment> assignments, string separator = ", ")
        {
            if (assignments == null)
            {
                // Null yields an empty string rather than an exception, as in the sibling
                // overloads below.
                return Empty;
            }

            return Join(separator, assignments.Select(assignment => $"{assignment}"));
        }

        public static string Format(this IEnumerable<ILicenseConsumerIdentity> consumers, string separator = ", ")
        {
            if (consumers == null)
            {
                // An empty result here is what DefaultIfEmpty at the store call sites turns into
                // NONE.
                return Empty;
            }

            return Join(separator, consumers.Select(consumer => $"{consumer}"));
        }

        public static string Format(this IEnumerable<ILicenseIdentity> licenses, string separator = ", ")
        {
            if (licenses == null)
            {
                return Empty;
            }

            return Join(separator, licenses.Select(identity => $"{identity}"));
        }

        public static string Format(this IEnumerable<LicenseFeature> features, string separator = ", ")
        {
            if (features == null)
            {
                return Empty;
            }

            // Each feature becomes Key:Value, so key A with value 5 gives A:5.
            return Join(separator, features.Select(f => $"{f.Key}:{f.Value}"));
        }

        public static string Format(this LicenseStore store)
        {
            if (store == null)
            {
                throw new ArgumentNullException(nameof(store));
            }

            var searchAll = store.FindAllLicenses();
            var consumers = store.FindAllConsumers();

            var serialized = searchAll.Select(license =>
            {
                // The cast selects the consumer-identity overload of Format for AssignedTo, and an
                // unassigned license shows NONE.
                var assignments = ((IEnumerable<ILicenseConsumerIdentity>)license.AssignedTo).Format().DefaultIfEmpty("NONE");

                return $"[{NewLine}    {license}{NewLine}    AssignedTo: {assignments}{NewLine}]";
            });

            var joinedSerialized = Join(NewLine, serialized).DefaultIfEmpty("NONE");

            var serializedServers = consumers.Select(server =>
            {
                // Likewise, the cast selects the license-identity overload for each consumer's
                // inventory.
                var licenses = ((IEnumerable<ILicenseIdentity>)server.GetLicenseInventory()).Format().DefaultIfEmpty("NONE");

                return $"[{NewLine}    {server}{NewLine}    AssignedLicenses: {licenses}{NewLine}]";
            });

            var joinedServers = Join(NewLine, serializedServers).DefaultIfEmpty("NONE");

            var changes = store.Changes.Select(change => change.ToString());
            var joinedChanges = Join(NewLine, changes).DefaultIfEmpty("NONE");

            // The result has three labelled sections, Effective licenses, All Consumers and
            // Changes, each joined by NewLine or reading NONE when empty.
            return $"Effective licenses:{NewLine}{joinedSerialized}{NewLine}All Consumers:{NewLine}{joinedServers}{NewLine}Changes:{NewLine}{joinedChanges}";
        }

        public static string Format(this LeasePackage package)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            // IssuedOnUtc uses the invariant s pattern, yyyy-MM-ddTHH:mm:ss, so the text does not
            // depend on the current culture.
            return $"[{NewLine}    IssuedOnUtc: {package.IssuedOnUtc.ToString("s", System.Globalization.CultureInfo.InvariantCulture)},{NewLine}    IssuedTo: {package.IssuedTo},{NewLine}    Leases:{NewLine}{((IEnumerable<LicenseLease>)package.Leases).Format().DefaultIfEmpty("NONE")}{NewLine}]";
        }

        private static string Format(this IEnumerable<LicenseLease> leases)
        {
            // Each lease block uses literal CRLF line breaks inside, while blocks are joined with
            // Environment.NewLine. ValidFrom and ValidTo use the same s pattern, and the license
            // appears by its identity.
            const string leaseFormat = "[\r\n    ValidFromUtc: {0},\r\n    ValidToUtc: {1},\r\n    License: {2}\r\n]";

            var serialized = leases.Select(lease => string.Format(leaseFormat, lease.ValidFromUtc.ToString("s", System.Globalization.CultureInfo.InvariantCulture), lease.ValidToUtc.ToString("s", System.Globalization.CultureInfo.InvariantCulture), lease.License.ToIdentity()));

            return Join(NewLine, serialized);
        }
    }
}
