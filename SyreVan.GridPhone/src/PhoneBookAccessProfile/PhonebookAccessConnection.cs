using InTheHand.Net;
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.Utils;
using SyreVan.GridPhone.VCard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.PhoneBookAccessProfile;

public sealed class PhonebookAccessConnection : DisposableBase, IGridPhoneConnection, IPreservedConnection
{
    private const PSMask _mandatoryPropertySelectors = PSMask.VERSION | PSMask.FN | PSMask.N | PSMask.TEL;
    private const string _phonebookDirectory = "telecom";
    private static readonly Guid PhonebookAccessTargetService = new Guid("796135f0-f0c5-11d8-0966-0800200c9a66");
    private readonly ObexClient _obexConnection;

    public GridPhoneStatus ConnectionStatus => _obexConnection.ConnectionStatus;

    public bool DoProcessing(CancellationToken token) => _obexConnection.DoProcessing(token);

    public async Task SendDisconnectionRequest()
    {
        await _obexConnection.SendDisconnectionRequest();
    }

    public void KeepAlive() => _obexConnection.KeepAlive();

    public PhonebookAccessConnection(IBluetoothConnection connection, CancellationToken token)
    {
        _obexConnection = AddDisposable(new ObexClient(connection, PhonebookAccessTargetService, token));
    }

    public async Task<IEnumerable<PhoneBookContact>> GetContacts(CancellationToken token)
    {
        var vCards = await RequestPhonebookVCards(PhonebookRequestType.PullPhonebook, token, _mandatoryPropertySelectors);
        return vCards.Select(vc => PBAP.TryExtractContact(vc)).ToList();
    }

    public async Task<IEnumerable<CallLogEntry>> GetCallLog(CancellationToken token)
    {
        try
        {
            var vCards = await RequestPhonebookVCards(PhonebookRequestType.CallLog, token);
            return vCards.Select(vc => PBAP.TryExtractCallLogInfo(vc)).Where(e => e != null).ToList();
        }
        catch (Exception ex)
        {
            Logger.Instance.Error($"GetCallLog - {ex}");
            return Enumerable.Empty<CallLogEntry>();
        }
    }

    private async Task<IEnumerable<VCardMsg>> RequestPhonebookVCards(PhonebookRequestType requestType, CancellationToken token, PSMask propertySelectors = PSMask.NONE)
    {
        var request = PBAP.CreateGetPhonebookRequest(_obexConnection.ConnectionId, requestType, propertySelectors);
        var response = await _obexConnection.SendRequest(request, token, _phonebookDirectory);
        return ObexProtocol.IsSuccess(response) ? VCardMsgParser.Parse(response.GetBody()) : Enumerable.Empty<VCardMsg>();
    }
}
