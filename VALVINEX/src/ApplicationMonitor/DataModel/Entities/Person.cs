/*
 * A person with contact details, block and removal flags, two email notification switches, an
 * optional Logon holding a login and password, and roles through PersonRole join rows.
 * PersonTableConfig stores a named configuration string for one person and one table type.
 */
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public class Person
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool IsBlocked { get; set; }
        public bool IsRemoved { get; set; }
        /// <summary>
        /// A new Person starts with both notification switches on.
        /// </summary>
        public bool OrderEmailNotificationsEnabled { get; set; } = true;
        public bool PackageEmailNotificationsEnabled { get; set; } = true;
        public Logon Logon { get; set; }
        public ICollection<PersonRole> PersonRoles { get; set; } = new List<PersonRole>();
    }

    public class PersonTableConfig
    {
        public int Id { get; set; }
        public int PersonId { get; set; }
        public Person Person { get; set; }
        public string Name { get; set; }
        public PersonTableConfigType Type { get; set; }
        public string Config { get; set; }
    }

    public class Logon
    {
        public int Id { get; set; }
        public int PersonId { get; set; }
        public Person Person { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// PersonRole has no Id property, only the person and role ids and their navigations.
    /// </summary>
    public class PersonRole
    {
        public int PersonId { get; set; }
        public Person Person { get; set; }
        public int RoleId { get; set; }
        public Role Role { get; set; }
    }
}
