/*
 * Builds delete responses that keep only the id and name of each deleted category; the list form
 * reuses the single form and takes its Data.
 */
using GALREVAN.BaseService.Entities;

namespace GALREVAN.Framework.Common.Responses
{
    public static class ResponseUtils
    {
        public static ResponseDelete CreateReponseDeleteModel(BaseCategory deleted)
        {
            return new ResponseDelete(new ResponseDeleteModel { Id = deleted.Id, Name = deleted.Name });
        }

        public static ResponseDeleteMulti CreateReponseDeleteModel(IEnumerable<BaseCategory> deleted)
        {
            return new ResponseDeleteMulti(deleted.Select(x => CreateReponseDeleteModel(x).Data).ToList());
        }
    }
}
