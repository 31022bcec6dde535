// Stand-in for the VSTO 3.0 runtime's inclusion list entry
// (Microsoft.VisualStudio.Tools.Office.Runtime.Security.AddInSecurityEntry,
// Microsoft.VisualStudio.Tools.Office.Runtime.v9.0): a trusted solution's deployment manifest
// location and the public key (an RSAKeyValue element) its manifest is signed with.
using System;

namespace Microsoft.VisualStudio.Tools.Office.Runtime.Security
{
    public class AddInSecurityEntry
    {
        private readonly Uri uri_;
        private readonly string publicKey_;

        public AddInSecurityEntry(Uri manifestLocation, string publicKey)
        {
            if (manifestLocation == null)
            {
                throw new ArgumentNullException("manifestLocation");
            }
            if (publicKey == null)
            {
                throw new ArgumentNullException("publicKey");
            }
            uri_ = manifestLocation;
            publicKey_ = publicKey;
        }

        /// <summary>The location of the deployment manifest.</summary>
        public Uri Uri
        {
            get { return uri_; }
        }

        /// <summary>The manifest's public key, an RSAKeyValue element.</summary>
        public string PublicKey
        {
            get { return publicKey_; }
        }

        public override bool Equals(object obj)
        {
            AddInSecurityEntry other = obj as AddInSecurityEntry;
            return other != null && uri_.Equals(other.uri_) && publicKey_ == other.publicKey_;
        }

        public override int GetHashCode()
        {
            return uri_.GetHashCode() ^ publicKey_.GetHashCode();
        }

        public override string ToString()
        {
            return uri_.ToString();
        }
    }
}
