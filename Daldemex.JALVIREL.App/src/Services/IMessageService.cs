/*
 * Declares async retrieval of one message or all messages, each wrapped in a Response, plus a
 * settable observable Messages collection for bindable shared state.
 */
using Daldemex.JALVIREL.Shared.Models.Messages;
using Daldemex.JALVIREL.Shared.Models.Response;
using System.Collections.ObjectModel;

namespace Daldemex.JALVIREL.App.Services;

public interface IMessageService
{
    ObservableCollection<MessageDTO> Messages { get; set; }

    Task<Response<MessageDTO>> Get(string id);
    Task<Response<List<MessageDTO>>> GetAll();
}
