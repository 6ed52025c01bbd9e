/*
 * Holds nullable Endpoint, Method, Request and Headers strings plus a nullable CreatedAt time, so
 * only Id is required.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class RequestLog
{
    public int Id { get; set; }

    public DateTime? CreatedAt { get; set; }

    public string? Endpoint { get; set; }

    public string? Method { get; set; }

    public string? Request { get; set; }

    public string? Headers { get; set; }
}
