namespace JalreVo.Helpers
{
    /// <summary>
    /// Starts at 1, so an unset value of 0 names no status.
    /// </summary>
    public enum AgreementStatus
    {
        Active = 1,
        Waiting = 2,
        Expired = 3,
        Countered = 4,
        Deleted = 5,
        Drafted = 6,
        Suspended = 7,
        // Only DataLists' sample agreements use these two; the server sends 1 to 7.
        Inactive = 8,
        Rejected = 9
    }
}
