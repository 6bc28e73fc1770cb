namespace Dalreren.Sysanex.Common.Models.Web;

/// <summary>
/// One page of a content search; read with snake_case names ("current_page", "total_pages").
/// </summary>
public sealed class PagedContentManagementResult<T>
{
    public int CurrentPage { get; set; }
    public int TotalPages { get; set; }
    public T[] Results { get; set; } = Array.Empty<T>();
}
