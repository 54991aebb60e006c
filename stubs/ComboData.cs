// Stand-in for the combo-box data library, which no registry serves.
using ComboRox.Models;
using ComboRox.Models.JsonObjects;
using System.Collections.Generic;
using System.Linq;

namespace ComboRox.Models.JsonObjects
{
    public class ComboRequestJson
    {
        public string Filter { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}

namespace ComboRox.Models
{
    public interface IResultData
    {
    }

    public class ResultData : IResultData
    {
        public object Data { get; set; }
        public int Total { get; set; }
    }
}

namespace ComboRox.Core
{
    public static class DataPreparation
    {
        public static IResultData Prepare<T>(IEnumerable<T> data, ComboRequestJson request)
        {
            request = request ?? new ComboRequestJson();
            var items = data.Where(x => typeof(T).GetProperties()
                .Any(p => (p.GetValue(x) as string ?? "").ToUpperInvariant().Contains((request.Filter ?? "").ToUpperInvariant()))).ToList();
            return new ResultData
            {
                Data = 0 < request.PageSize ? items.Skip((request.Page - 1) * request.PageSize).Take(request.PageSize) : items,
                Total = items.Count
            };
        }
    }
}
