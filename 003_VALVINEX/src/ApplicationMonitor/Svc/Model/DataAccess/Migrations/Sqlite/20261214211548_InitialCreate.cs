using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess.Migrations.Sqlite
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ApiTokens",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Token = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ApiTokens", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SmtpSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Host = table.Column<string>(type: "TEXT", nullable: true),
                    Port = table.Column<int>(type: "INTEGER", nullable: false),
                    EnableSsl = table.Column<bool>(type: "INTEGER", nullable: false),
                    UserName = table.Column<string>(type: "TEXT", nullable: true),
                    Password = table.Column<string>(type: "TEXT", nullable: true),
                    SenderEmail = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SmtpSettings", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SystemSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DateFormat = table.Column<string>(type: "TEXT", nullable: true),
                    TimeFormat = table.Column<string>(type: "TEXT", nullable: true),
                    EnableEmailNotifications = table.Column<bool>(type: "INTEGER", nullable: false),
                    EnableApi = table.Column<bool>(type: "INTEGER", nullable: false),
                    ServerBaseUrl = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SystemSettings", x => x.Id);
                });

            migrationBuilder.InsertData(
                table: "SmtpSettings",
                columns: new[] { "Id", "EnableSsl", "Host", "Password", "Port", "SenderEmail", "UserName" },
                values: new object[] { 1, false, null, null, 25, null, null });

            migrationBuilder.InsertData(
                table: "SystemSettings",
                columns: new[] { "Id", "DateFormat", "EnableApi", "EnableEmailNotifications", "ServerBaseUrl", "TimeFormat" },
                values: new object[] { 1, "dd.MM.yyyy", false, false, null, "HH:mm" });

            migrationBuilder.CreateIndex(
                name: "IX_ApiTokens_Token",
                table: "ApiTokens",
                column: "Token",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ApiTokens");

            migrationBuilder.DropTable(
                name: "SmtpSettings");

            migrationBuilder.DropTable(
                name: "SystemSettings");
        }
    }
}
