/*
 * Remote-editor states; Pending is an alias of InvitationPending, and New is fixed at 3, after
 * MemberNotFound.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public enum OnlineGridsRemoteEditorStatus
    {
        Valid,
        InvitationPending,
        MemberNotFound,
        Pending = InvitationPending, New = 3
    }
}
