/*
 * Binds a multipart form upload that carries the file and a Type string.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;


namespace GALREVAN.BaseService.BaseCategories.Apis.Models
{
    public class CategoryExcelImportRequestModel
    {
        public IFormFile File { get; set; }
        public string Type { get; set; }
    }
}
