/*
 * Handler signature for incoming call notifications carrying IncomingCallEventArgs.
 */
using SyreVan.GridPhone.PhoneBookAccessProfile;
using System.Xml.Serialization;

namespace SyreVan.GridPhone.HandsFree
{
    public delegate void IncomingCallEvent(object sender, IncomingCallEventArgs e);
}
