/*
 * Stores, lists and edits the categories of one application and, when a type is given, of one
 * type, through an EF Core context. Every read starts from Scope; GetAllAsync loads the whole
 * scope and filters, sorts and pages it in memory, while GetAllAsTreeAsync links the loaded rows
 * into parent and child lists. Add, update and patch all end in SaveAsync, which forces the
 * route's application and type onto the entity, rebuilds the Complete* fields from the parent
 * found in the same scope and stamps the modifier before one SaveChangesAsync. A category that
 * can't be found raises ServiceException with the CategoryNotFound code.
 */
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using GALREVAN.BaseCategoryService.Business.Models;
using GALREVAN.BaseService.Entities;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Common.Exceptions;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.BaseCategoryService.Business
{
    public class BaseCategoryService : IBaseCategoryService
    {
        private const string NotFound = "CategoryNotFound";
        private readonly BaseCategoryDbContext _context;

        public BaseCategoryService(BaseCategoryDbContext context)
        {
            _context = context;
        }

        public async Task<ResponsePagination<BaseCategory>> GetAllAsync(Guid applicationId, string type, BaseCategoryQueryModel query)
        {
            // The filters below run as C# on this list, because Descendants and AclNames walk the
            // tree and the JSON-stored access list in code. The rows are not tracked because
            // nothing here saves them.
            var all = await Scope(applicationId, type).AsNoTracking().ToListAsync();
            IEnumerable<BaseCategory> items = all;
            if (query.ParentId.HasValue)
            {
                // Recursive gives every descendant, each child followed by its own subtree;
                // otherwise only the direct children of the parent.
                items = query.Recursive ? Descendants(all, query.ParentId.Value) : all.Where(x => x.ParentId == query.ParentId);
            }
            if (query.StatusObj.HasValue)
            {
                items = items.Where(x => x.Status == (byte)query.StatusObj.Value);
            }
            if (!string.IsNullOrEmpty(query.ACLObjectId))
            {
                // A match on any user, role or group item of the access list keeps the category.
                items = items.Where(x => AclNames(x.ACLObject, o => o.Id == query.ACLObjectId));
            }
            if (!string.IsNullOrEmpty(query.ACLObjectCode))
            {
                items = items.Where(x => AclNames(x.ACLObject, o => o.Code == query.ACLObjectCode));
            }
            // Materialized once so that the total count below is taken after filtering but before
            // paging.
            var sorted = Sort(items, query.Sort).ToList();
            // Pages are numbered from 1: page 2 of size 20 skips 20 rows and takes the next 20. A
            // page past the end gives an empty list.
            var page = sorted.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize).ToList();
            return new ResponsePagination<BaseCategory>(page, sorted.Count, query.CurrentPage, query.PageSize);
        }

        public async Task<ResponsePagination<BaseCategory>> GetAllAsTreeAsync(Guid applicationId, string type)
        {
            // Ordering here also orders every Children list, since Where keeps the source order.
            var all = await Scope(applicationId, type).AsNoTracking().OrderBy(x => x.Order).ToListAsync();
            foreach (var category in all)
            {
                // Children hold the same instances, so a child's own Children list is filled too,
                // and the nesting reaches any depth.
                category.Children = all.Where(x => x.ParentId == category.Id).ToList();
            }
            // A root is a category whose ParentId names no category in the scope: a null parent,
            // or a parent of another type or application.
            var roots = all.Where(x => !all.Any(p => p.Id == x.ParentId)).ToList();
            return new ResponsePagination<BaseCategory>(roots, roots.Count, 1, roots.Count);
        }

        public Task<BaseCategory> FindAsync(Guid applicationId, string type, Guid id)
        {
            // The query tracks what it finds, so the patch and delete paths can change or remove
            // the returned entity. Returns null when no category in the scope has the id.
            return Scope(applicationId, type).FirstOrDefaultAsync(x => x.Id == id);
        }

        public Task<List<BaseCategory>> ListByIdsAsync(Guid applicationId, string type, IEnumerable<Guid> ids)
        {
            var idList = ids.ToList();
            return Scope(applicationId, type).Where(x => idList.Contains(x.Id)).ToListAsync();
        }

        public async Task<BaseCategory> AddAsync(Guid applicationId, string type, BaseCategory category, Guid userId)
        {
            category.CreatedByUserId = userId;
            category.CreatedOnDate = DateTime.UtcNow;
            // Adding first lets EF assign a Guid key to an empty Id, so CompletePath is built from
            // the final id.
            _context.BaseCategories.Add(category);
            return await SaveAsync(applicationId, type, category, userId);
        }

        public Task<BaseCategory> UpdateAsync(Guid applicationId, string type, Guid id, BaseCategory category, Guid userId)
        {
            // The route's id wins over any id in the body. Update marks every property as
            // modified, so fields left out of the body are written with their empty values.
            category.Id = id;
            _context.BaseCategories.Update(category);
            return SaveAsync(applicationId, type, category, userId);
        }

        /// <summary>
        /// Only stamps the modifier and saves what the context already tracks for these entities.
        /// They are not attached here, and their Complete* fields are not rebuilt.
        /// </summary>
        public async Task<List<BaseCategory>> UpdateAsync(Guid applicationId, string type, List<BaseCategory> categories, Guid userId)
        {
            foreach (var category in categories)
            {
                category.LastModifiedByUserId = userId;
                category.LastModifiedOnDate = DateTime.UtcNow;
            }
            await _context.SaveChangesAsync();
            return categories;
        }

        public async Task<BaseCategory> PatchUpdateAsync(Guid applicationId, string type, BaseCategoryPatchUpdateRequest request, Guid userId)
        {
            // Loads the tracked entity so that only the request's non-null members are copied over
            // it.
            var category = await FindAsync(applicationId, type, request.Id) ?? throw new ServiceException(NotFound);
            AutoMapperUtils.GetIgnoreNullMapper<BaseCategoryPatchUpdateRequest, BaseCategory>().Map(request, category);
            // The request carries an enum and the entity a byte, so status is copied by hand.
            if (request.StatusObj.HasValue)
            {
                category.Status = (byte)request.StatusObj.Value;
            }
            _context.BaseCategories.Update(category);
            // Only this category's Complete* values are rebuilt; the values stored on its
            // descendants stay as they were.
            return await SaveAsync(applicationId, type, category, userId);
        }

        public async Task<BaseCategory> DeleteAsync(Guid applicationId, string type, Guid id, Guid userId)
        {
            var category = await FindAsync(applicationId, type, id) ?? throw new ServiceException(NotFound);
            _context.BaseCategories.Remove(category);
            await _context.SaveChangesAsync();
            return category;
        }

        public async Task<List<BaseCategory>> DeleteManyAsync(Guid applicationId, string type, Guid[] ids, Guid userId)
        {
            var categories = await ListByIdsAsync(applicationId, type, ids);
            // Distinct stops repeated ids from raising not-found: ids [a, a, b] with both found
            // gives 2 against 2. Any id missing from the scope fails the whole call before
            // anything is removed.
            if (categories.Count != ids.Distinct().Count())
            {
                throw new ServiceException(NotFound);
            }
            _context.BaseCategories.RemoveRange(categories);
            await _context.SaveChangesAsync();
            return categories;
        }

        public async Task<bool> IsCodeAvailable(Guid applicationId, string type, Guid? exceptId, string code)
        {
            // exceptId lets the category being edited keep its own code. With a null exceptId,
            // every category holding the code counts.
            return !await Scope(applicationId, type).AnyAsync(x => x.Code == code && x.Id != exceptId);
        }

        private IQueryable<BaseCategory> Scope(Guid applicationId, string type)
        {
            var categories = _context.BaseCategories.Where(x => x.ApplicationId == applicationId);
            // A null or empty type widens the scope to every type of the application.
            return string.IsNullOrEmpty(type) ? categories : categories.Where(x => x.Type == type);
        }

        /// <summary>
        /// Keeps the route's application and type, works out the Complete* fields from the parent
        /// and stamps who changed the category, then saves.
        /// </summary>
        private async Task<BaseCategory> SaveAsync(Guid applicationId, string type, BaseCategory category, Guid userId)
        {
            category.ApplicationId = applicationId;
            category.Type = type;
            // The parent is looked up in the same application and type. A parent not found there
            // counts as none, so the Complete* values restart at this category.
            var parent = category.ParentId.HasValue ? await FindAsync(applicationId, type, category.ParentId.Value) : null;
            // A root with id C gets "C"; under a parent whose CompletePath is "P" it gets "P/C".
            category.CompletePath = CompleteOf(parent?.CompletePath, category.Id.ToString());
            category.CompleteCode = CompleteOf(parent?.CompleteCode, category.Code);
            category.CompleteName = CompleteOf(parent?.CompleteName, category.Name);
            category.LastModifiedByUserId = userId;
            category.LastModifiedOnDate = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            return category;
        }

        private static string CompleteOf(string parentValue, string value)
        {
            // CompleteOf(null, "Parent") gives "Parent"; CompleteOf("Parent", "Renamed") gives
            // "Parent/Renamed".
            return string.IsNullOrEmpty(parentValue) ? value : $"{parentValue}/{value}";
        }

        private static IEnumerable<BaseCategory> Descendants(List<BaseCategory> all, Guid parentId)
        {
            // Pre-order walk: for Root → Child → Grandchild, Descendants(all, Root) yields Child,
            // then Grandchild.
            return all.Where(x => x.ParentId == parentId).SelectMany(x => Descendants(all, x.Id).Prepend(x));
        }

        private static bool AclNames(ACLObject acl, Func<ACLItem, bool> match)
        {
            // Null lists are skipped, and a null access list never matches.
            return acl != null && new[] { acl.Users, acl.Roles, acl.Groups }.Where(x => x != null).SelectMany(x => x).Any(match);
        }

        private static IEnumerable<BaseCategory> Sort(IEnumerable<BaseCategory> items, string sort)
        {
            // A constant key gives an ordered sequence to chain ThenBy on. The sort is stable, so
            // rows equal in every field keep their filtered order.
            var sorted = items.OrderBy(x => 0);
            // "-name, order" sorts by Name descending, then by Order ascending; an empty sort uses
            // Order.
            foreach (var field in (string.IsNullOrEmpty(sort) ? "Order" : sort).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var name = field.TrimStart('-');
                // Field names match properties case-insensitively. An unknown name throws
                // ArgumentException, which ApiControllerBase returns as a 400 response.
                var property = typeof(BaseCategory).GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)
                    ?? throw new ArgumentException($"InvalidSortField[{name}]");
                // Values are compared as boxed objects through the default comparer, so nulls,
                // such as an unset Order, come first in ascending order.
                sorted = field.StartsWith('-') ? sorted.ThenByDescending(property.GetValue) : sorted.ThenBy(property.GetValue);
            }
            return sorted;
        }
    }
}
