using System;

namespace SyreVan.GridPhone.PhoneBookAccessProfile;
public class CallLogEntry
{
    public string Id { get => this.Number + this.Timestamp.Ticks.ToString(); }
    public string Name { get; set; }
    public string Number { get; set; }
    public DateTime Timestamp { get; set; }
    public CallLogType CallLogType { get; set; }

    public override string ToString() => $"{Timestamp.ToString("dd/MM/yyyy HH:mm:ss")} - {Name} ({Number}) - {CallLogType}";
}
