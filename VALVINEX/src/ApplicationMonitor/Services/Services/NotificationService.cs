/*
 * Stores per-user in-app notifications and the subscriptions that decide who receives them, and
 * manages those subscriptions for orders and packages. NotifySubscribers runs before a save: it
 * adds one notification row per subscriber to the context and records the change, with its
 * recipients, in _changes. The context's SavedChanges event then turns the recorded changes into
 * queued mail tasks, and SaveChangesFailed discards them, so mails are queued only after a save
 * succeeds. Every subscription operation first resolves the entity's project through
 * ProjectOfAsync, which also rejects callers who cannot see that project. Unread filters by login,
 * so a user can only list or mark their own messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// In-app notifications of users and their subscriptions to orders and packages. A change of an order or a package
    /// gives its subscribers an in-app notification saved with the change and, once it is saved, an e-mail sent in the
    /// background (SubscriberMailTask).
    /// </summary>
    public class NotificationService : INotificationService
    {
        /// <summary>
        /// Matched against PermissionId in MayFollow. A person with any role that holds this
        /// permission may follow entities of every project.
        /// </summary>
        private const string AdministratorPermission = "Administrator";

        private readonly AppDbContext _context;
        private readonly IProjectService _projectService;
        private readonly ITaskQueue _taskQueue;
        /// <summary>
        /// Holds changes recorded since the last save, each with the ids of the persons who were
        /// notified. NotifySubscribers fills it; QueueMails empties it after a successful save, and
        /// the failure handler empties it after a failed one. Any successful SaveChanges on this
        /// context flushes it, whichever code makes the call.
        /// </summary>
        private readonly List<(HistoryEntry Change, List<int> Persons)> _changes = new List<(HistoryEntry, List<int>)>();

        public NotificationService(AppDbContext context, IProjectService projectService, ITaskQueue taskQueue)
        {
            _context = context;
            _projectService = projectService;
            _taskQueue = taskQueue;
            // When the list is empty, QueueMails queues nothing, so saves that involve no
            // notifications are unaffected.
            _context.SavedChanges += (sender, args) => QueueMails();
            // Forgets the recorded changes, so a later successful save never mails about changes
            // whose save failed.
            _context.SaveChangesFailed += (sender, args) => _changes.Clear();
        }

        /// <summary>
        /// One mail per changed entity and save, with all its changes.
        /// </summary>
        private void QueueMails()
        {
            // All changes to one entity in one save share a key. For example, two attribute
            // changes to order 7 give key (Order, 7) and a single mail task that lists both. The
            // recipients come from the group's first entry.
            foreach (var changes in _changes.GroupBy(c => (c.Change.Subject, c.Change.EntityId)))
                _taskQueue.QueueTask(new SubscriberMailTask(changes.Select(c => c.Change).ToList(), changes.First().Persons));
            // Cleared after queuing, so the next save starts with an empty list.
            _changes.Clear();
        }

        /// <summary>
        /// Called where an order or a package changes, before the change is saved; the initiator is not notified.
        /// </summary>
        public void NotifySubscribers(HistoryEntry change)
        {
            // Reads saved subscriptions only and leaves out the initiator. For example,
            // subscribers 3, 5 and 9 with initiator 5 give [3, 9].
            var persons = _context.Subscriptions.Where(s => s.Subject == change.Subject && s.EntityId == change.EntityId && s.PersonId != change.InitiatorId)
                .Select(s => s.PersonId).ToList();
            // With no recipients, no rows are added and nothing is recorded, so no mail task
            // follows.
            if (persons.Count == 0)
                return;
            // Null or empty parts are dropped, and the arrow appears only when both values are
            // non-null. For example, AttributeChanged, "Priority", "Low", "High" gives
            // "AttributeChanged Priority Low -> High", and Created with only a new value of 12
            // gives "Created 12".
            var text = string.Join(" ", new[] { change.Action.ToString(), change.Name, change.OldValue, change.OldValue != null && change.NewValue != null ? "->" : null, change.NewValue }
                .Where(t => !string.IsNullOrEmpty(t)));
            foreach (var person in persons)
            {
                // The rows are only added to the context. The caller's next save stores them, and
                // that same save triggers the mail.
                _context.NotificationMessages.Add(new NotificationMessage
                {
                    PersonId = person,
                    Subject = change.Subject,
                    EntityId = change.EntityId,
                    Action = (int)change.Action,
                    InitiatorId = change.InitiatorId,
                    CreationDate = DateTime.UtcNow,
                    Text = text
                });
            }
            // Keeps the same recipient list for the mail, so in-app and e-mail recipients match.
            _changes.Add((change, persons));
        }

        /// <summary>
        /// Returns the project id of a non-removed order or package; any subject other than Order
        /// is looked up among packages. A missing or removed entity and a project the user cannot
        /// reach both raise the same NotFoundEntityException, so callers cannot tell the two cases
        /// apart.
        /// </summary>
        private async Task<int> ProjectOfAsync(ActionSubjectType subject, int entityId, string uid)
        {
            var projectId = subject == ActionSubjectType.Order
                ? await _context.Orders.Where(o => o.Id == entityId && !o.IsRemoved).Select(o => (int?)o.ProjectId).FirstOrDefaultAsync()
                : await _context.Packages.Where(p => p.Id == entityId && !p.IsRemoved).Select(p => (int?)p.ProjectId).FirstOrDefaultAsync();
            if (projectId == null || !(await _projectService.GetAvailableProjects(uid, null)).Any(p => p.Id == projectId))
                throw new NotFoundEntityException($"{subject} not found");
            return projectId.Value;
        }

        /// <summary>
        /// Users who may follow an entity of the project: active administrators and project members.
        /// </summary>
        private IQueryable<Person> MayFollow(int projectId)
        {
            // A person may follow an entity only if they are neither removed nor blocked and
            // either have the administrator permission through a role or are a member of the
            // project.
            return _context.Persons.Where(p => !p.IsRemoved && !p.IsBlocked
                && (p.PersonRoles.Any(r => r.Role.Permissions.Any(x => x.PermissionId == AdministratorPermission))
                    || _context.ProjectMembers.Any(m => m.ProjectId == projectId && m.PersonId == p.Id)));
        }

        private IQueryable<Subscription> Subscriptions(ActionSubjectType subject, int entityId)
        {
            return _context.Subscriptions.Where(s => s.Subject == subject && s.EntityId == entityId);
        }

        /// <summary>
        /// With onlyCurrentUser set, the result holds at most the caller's own subscriptions,
        /// matched by login. Results are sorted by full name.
        /// </summary>
        private async Task<IEnumerable<SubscriptionListItem>> GetSubscribersAsync(ActionSubjectType subject, int entityId, string uid, bool onlyCurrentUser)
        {
            // Called only for its access check; the returned project id is not needed here.
            await ProjectOfAsync(subject, entityId, uid);
            return await Subscriptions(subject, entityId).Where(s => !onlyCurrentUser || s.Person.Logon.Login == uid).OrderBy(s => s.Person.FullName)
                .Select(s => new SubscriptionListItem { Id = s.Id, UserId = s.PersonId, FullName = s.Person.FullName, Email = s.Person.Email }).ToListAsync();
        }

        /// <summary>
        /// With a null userId the caller subscribes themselves, matched by login; otherwise the
        /// given user is subscribed. Either way the person must pass MayFollow, or "User not found"
        /// is thrown. An existing subscription is returned unchanged and nothing is saved.
        /// </summary>
        private async Task<SubscriptionDto> SubscribeAsync(ActionSubjectType subject, int entityId, string uid, int? userId)
        {
            var projectId = await ProjectOfAsync(subject, entityId, uid);
            var person = await MayFollow(projectId).Where(p => userId == null ? p.Logon.Login == uid : p.Id == userId).Select(p => (int?)p.Id).FirstOrDefaultAsync()
                ?? throw new NotFoundEntityException("User not found");
            var subscription = await Subscriptions(subject, entityId).FirstOrDefaultAsync(s => s.PersonId == person);
            if (subscription == null)
            {
                _context.Subscriptions.Add(subscription = new Subscription { PersonId = person, Subject = subject, EntityId = entityId });
                // The save assigns subscription.Id for the result. It also raises SavedChanges,
                // which flushes any changes still recorded in _changes.
                await _context.SaveChangesAsync();
            }
            return new SubscriptionDto { Id = subscription.Id, UserId = person };
        }

        private async Task DeleteSubscriberAsync(ActionSubjectType subject, int entityId, string uid, int subscriptionId)
        {
            await ProjectOfAsync(subject, entityId, uid);
            // Deletes directly in the database without change tracking. Because the filter
            // includes subject and entity, an id that belongs to another entity also affects 0
            // rows and is reported as not found.
            if (await Subscriptions(subject, entityId).Where(s => s.Id == subscriptionId).ExecuteDeleteAsync() == 0)
                throw new NotFoundEntityException("Subscription not found");
        }

        private async Task UnsubscribeAsync(ActionSubjectType subject, int entityId, string uid)
        {
            await ProjectOfAsync(subject, entityId, uid);
            // Deleting nothing is not an error, so unsubscribing twice succeeds.
            await Subscriptions(subject, entityId).Where(s => s.Person.Logon.Login == uid).ExecuteDeleteAsync();
        }

        private async Task<IEnumerable<UserListItem>> FindAvailableSubscribersAsync(ActionSubjectType subject, int entityId, string uid, string term)
        {
            // Starts from people allowed to follow the project and removes those already
            // subscribed.
            var query = MayFollow(await ProjectOfAsync(subject, entityId, uid)).Where(p => !Subscriptions(subject, entityId).Any(s => s.PersonId == p.Id));
            var lower = term?.ToLower();
            // A null or whitespace-only term leaves the list unfiltered. Otherwise both sides are
            // lowercased, so "ANN" matches a name or e-mail that contains "ann".
            if (!string.IsNullOrWhiteSpace(lower))
                query = query.Where(p => p.FullName.ToLower().Contains(lower) || p.Email.ToLower().Contains(lower));
            return await query.OrderBy(p => p.FullName).Select(p => new UserListItem { Id = p.Id, FullName = p.FullName, Email = p.Email, Phone = p.Phone }).ToListAsync();
        }

        public Task<IEnumerable<SubscriptionListItem>> GetOrderSubscribersAsync(int orderId, string uid, bool onlyCurrentUser) => GetSubscribersAsync(ActionSubjectType.Order, orderId, uid, onlyCurrentUser);

        public Task<SubscriptionDto> CreateOrderSubscriberAsync(int orderId, string uid, int userId) => SubscribeAsync(ActionSubjectType.Order, orderId, uid, userId);

        public Task DeleteOrderSubscriberAsync(int orderId, string uid, int subscriptionId) => DeleteSubscriberAsync(ActionSubjectType.Order, orderId, uid, subscriptionId);

        public Task<IEnumerable<UserListItem>> FindAvailableSubscriberForOrdersAsync(int orderId, string uid, string term) => FindAvailableSubscribersAsync(ActionSubjectType.Order, orderId, uid, term);

        public Task<SubscriptionDto> SubscribeCurrentUserForOrderAsync(int orderId, string uid) => SubscribeAsync(ActionSubjectType.Order, orderId, uid, null);

        public Task UnsubscribeCurrentUserFromOrderAsync(int orderId, string uid) => UnsubscribeAsync(ActionSubjectType.Order, orderId, uid);

        public Task<IEnumerable<SubscriptionListItem>> GetPackageSubscribersAsync(int packageId, string uid, bool onlyCurrentUser) => GetSubscribersAsync(ActionSubjectType.Package, packageId, uid, onlyCurrentUser);

        public Task<SubscriptionDto> CreatePackageSubscriberAsync(int packageId, string uid, int userId) => SubscribeAsync(ActionSubjectType.Package, packageId, uid, userId);

        public Task DeletePackageSubscriberAsync(int packageId, string uid, int subscriptionId) => DeleteSubscriberAsync(ActionSubjectType.Package, packageId, uid, subscriptionId);

        public Task<IEnumerable<UserListItem>> FindAvailableSubscriberForPackageAsync(int packageId, string uid, string term) => FindAvailableSubscribersAsync(ActionSubjectType.Package, packageId, uid, term);

        public Task<SubscriptionDto> SubscribeCurrentUserForPackageAsync(int packageId, string uid) => SubscribeAsync(ActionSubjectType.Package, packageId, uid, null);

        public Task UnsubscribeCurrentUserFromPackageAsync(int packageId, string uid) => UnsubscribeAsync(ActionSubjectType.Package, packageId, uid);

        private IQueryable<NotificationMessage> Unread(string uid)
        {
            // Links messages to the user through Logons by PersonId. Messages already read never
            // match, so every method built on this touches only unread messages.
            return _context.NotificationMessages.Where(n => !n.IsRead && _context.Logons.Any(l => l.Login == uid && l.PersonId == n.PersonId));
        }

        public async Task<IEnumerable<NotificationListItem>> GetUserInnAppNotificationMessagesAsync(string uid)
        {
            // Newest messages come first, ordered by descending id.
            return await Unread(uid).OrderByDescending(n => n.Id).Select(n => new NotificationListItem
            {
                Id = n.Id,
                Subject = n.Subject,
                EntityId = n.EntityId,
                Action = n.Action,
                Initiator = n.Initiator == null ? null : new UserListItem { Id = n.Initiator.Id, FullName = n.Initiator.FullName, Email = n.Initiator.Email },
                CreationDate = n.CreationDate,
                Text = n.Text
            }).ToListAsync();
        }

        public Task SetMessageAsReadAsync(string uid, int messageId) => SetMessageAsReadAsync(uid, new[] { messageId });

        public async Task SetMessageAsReadAsync(string uid, int[] messageIds)
        {
            // Runs as one database update. Ids that belong to other users or are already read are
            // skipped without error.
            await Unread(uid).Where(n => messageIds.Contains(n.Id)).ExecuteUpdateAsync(s => s.SetProperty(n => n.IsRead, true));
        }

        public async Task SetAllMessagesAsReadAsync(string uid)
        {
            await Unread(uid).ExecuteUpdateAsync(s => s.SetProperty(n => n.IsRead, true));
        }

        /// <summary>
        /// Every active user loses the access with the licence, so every active user is told.
        /// </summary>
        public async Task CreateLicenseExpiresSoonNotificationAsync(string messageText)
        {
            // Adds one message per active person, with no entity and no initiator. No HistoryEntry
            // is made, so no subscriber mail follows. The rows are stored by the save right after
            // the loop.
            foreach (var person in await _context.Persons.Where(p => !p.IsRemoved && !p.IsBlocked).Select(p => p.Id).ToListAsync())
                _context.NotificationMessages.Add(new NotificationMessage { PersonId = person, Subject = ActionSubjectType.Application, CreationDate = DateTime.UtcNow, Text = messageText });
            await _context.SaveChangesAsync();
        }
    }
}
