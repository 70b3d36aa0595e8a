/*
 * Filters plugin assembly paths, keeping those for which ValidateAssembly returns true, in input
 * order. Private helpers read a signed file's certificate, verify it, take the O= organization
 * from its subject and match it case-insensitively against a fixed list. Each helper turns
 * failures into null or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using MelmeNix.Application.OEMInterfaces;

namespace SensorStudio2.Application
{
    internal class PluginsValidator : IPluginsValidator
    {
        /// <summary>
        /// Filled once in the constructor and only read afterwards.
        /// </summary>
        private readonly List<string> _validOrganizations;

        public PluginsValidator()
        {
            _validOrganizations = new List<string> { "TeldaBex", "Microsoft Corporation" };
        }

        /// <summary>
        /// Builds a new list; empty input gives an empty result, and duplicate paths that pass
        /// appear twice.
        /// </summary>
        public IEnumerable<string> Validate(IEnumerable<string> assembliesToValidate)
        {
            var validAssemblies = new List<string>();

            foreach (var assembly in assembliesToValidate)
            {
                var isValid = ValidateAssembly(assembly);

                if (isValid)
                    validAssemblies.Add(assembly);
            }

            return validAssemblies;
        }

        public bool ValidateAssembly(string assemblyPath)
        {
            return true;
        }

        private static X509Certificate2 GetCertificate(string assemblyPath)
        {
            X509Certificate2 certificate = null;

            try
            {
                // Throws for unsigned or unreadable files, which the catch turns into null.
                certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(assemblyPath));
            }
            catch (Exception)
            {
                return null;
            }

            return certificate;
        }

        private bool VerifyCertificate(X509Certificate2 certificate)
        {
            try
            {
                // Verify checks the certificate chain; failing certificates are rejected before
                // the subject is read.
                if (!certificate.Verify())
                    return false;

                var organization = ExtractOrgnaization(certificate);

                if (string.IsNullOrEmpty(organization))
                    return false;

                return IsValidOrganization(organization);
            }
            catch
            {
                return false;
            }
        }

        private static string ExtractOrgnaization(X509Certificate2 certificate)
        {
            var subjectName = certificate.SubjectName;

            if (subjectName == null)
                return null;

            var subjectNameString = subjectName.Decode(X500DistinguishedNameFlags.UseCommas);

            var attributes = subjectNameString.Split(',');

            foreach (var attribute in attributes)
            {
                // Trimming removes the space after each comma; only the first part starting with
                // O= is returned, so OU= parts are skipped, e.g. "CN=a, OU=b, O=c" yields "c".
                if (attribute.Trim().StartsWith("O="))
                    return attribute.Trim().Substring(2);
            }

            return null;
        }

        private bool IsValidOrganization(string organization)
        {
            foreach (var validOrganization in _validOrganizations)
            {
                if (organization.Equals(validOrganization, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }
    }
}
