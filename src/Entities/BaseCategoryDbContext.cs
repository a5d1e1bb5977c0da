/*
 * Maps categories to a table and stores the access list, the metadata and the labels as JSON text
 * columns through Newtonsoft.Json value converters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;

namespace GALREVAN.BaseService.Entities
{
    public class BaseCategoryDbContext : DbContext
    {
        public BaseCategoryDbContext(DbContextOptions<BaseCategoryDbContext> options) : base(options)
        {
        }

        public DbSet<BaseCategory> BaseCategories { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var category = modelBuilder.Entity<BaseCategory>();
            AsJson(category.Property(x => x.ACLObject));
            AsJson(category.Property(x => x.MetadataContentObjs));
            AsJson(category.Property(x => x.LabelsObjs));
        }

        private static void AsJson<T>(PropertyBuilder<T> property)
        {
            // T is the property's own type, so each column reads back as the type it was written
            // from.
            property.HasConversion(v => JsonConvert.SerializeObject(v), v => JsonConvert.DeserializeObject<T>(v));
        }
    }
}
