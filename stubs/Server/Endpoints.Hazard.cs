// Part of the stand-in for the app's back-end web service: the hazard and risk endpoints
// (infrastructure, buildings, floors, DM kit equipments, disaster severity, structural and
// non-structural mitigation).
namespace SchoolSafety.Server;

public static partial class Endpoints
{
    static readonly string[] StructuralFlags =
    {
        "whether_declared_unsafe", "whether_resolution_sent_to_sdm", "whether_joint_inspection_held_for_declaring_building_unsafe",
        "whether_book_value_assessment_done", "whether_dismantling_orders_implemented", "whether_identified_for_repair",
        "Whether_RVS_is_done", "Whether_Retrofitting_is_done"
    };

    /// <summary>
    /// A new row of the calling school and year with these fields of the call.
    /// </summary>
    static Row SchoolRow(Call c, params string[] fields)
    {
        var row = new Row(fields.ToDictionary(f => f, f => c[f]));
        row["udise_code"] = c.Udise;
        row["academic_yr"] = c.Year;
        return row;
    }

    public static object InsertInstInfrastructure(Call c)
    {
        var old = c.Of(Tables.Infrastructure).FirstOrDefault();
        var row = SchoolRow(c, "Year_of_Establishment", "No_of_buildings", "No_of_rooms", "ip_address");
        row["infra_id"] = old?.Get("infra_id") ?? c.Service.NextId();
        row["UploadFile"] = c.File("Infrastructure_map", old?.Get("UploadFile"));
        c.Save(Tables.Infrastructure, row);
        return Reply.Saved();
    }

    public static object Getinstinfrastructure(Call c) => Reply.Rows("InstInfrastructureDATA", c.Of(Tables.Infrastructure));

    /// <summary>
    /// A new building when buildings_id is empty, else an update of that building.
    /// </summary>
    public static object InsertInstBuilding(Call c)
    {
        var row = SchoolRow(c, "buidling_desc", "no_of_floors", "Any_structural_hazard_identified", "structural_hazard_identified_desc", "ip_address");
        row["building_id"] = c["buildings_id"] != "" ? c["buildings_id"] : c.Service.NextId();
        c.Save(Tables.Buildings, row, "building_id");
        return Reply.Saved();
    }

    /// <summary>
    /// The app sends "Yes"/"No" for a structural hazard, but its queries of the buildings turn
    /// only a "Y" into "Yes".
    /// </summary>
    public static object Getinstbuilding(Call c) => Reply.Rows("InstBuildingDATA", c.Of(Tables.Buildings).Select(row =>
    {
        row["Any_structural_hazard_identified"] = row.Get("Any_structural_hazard_identified").StartsWith("Y") ? "Y" : "N";
        return row;
    }));

    /// <summary>
    /// The school's buildings as a master list; 200 even when there are none.
    /// </summary>
    public static object Getbuilding_description_populate(Call c) => Reply.Ok("BuildingDescDATA", c.Of(Tables.Buildings)
        .Select(b => new Row { ["ID"] = b.Get("building_id"), ["NM"] = b.Get("buidling_desc"), ["no_of_floors"] = b.Get("no_of_floors") }).ToList());

    public static object InsertFloorDetails(Call c)
    {
        c.Save(Tables.Floors, SchoolRow(c, "buiding_id", "floor_id", "no_of_rooms", "whether_any_disaster_prone_area_located", "dp_area_id",
            "details_disaster_prione_area", "no_pr_exit_point", "no_sec_exit_point", "hitem_id", "no_h_item", "h_item_desc", "details_h_item",
            "ip_address"), "buiding_id", "floor_id");
        return Reply.Saved();
    }

    /// <summary>
    /// The floors with their building's name, the floor's name as FloorPage gives it, and the
    /// names of their disaster-prone areas.
    /// </summary>
    public static object Getinstfloordetails(Call c)
    {
        var buildings = c.Of(Tables.Buildings);
        var areas = c.Service.Masters["FloorMaster"]["InstfloorDisasterPronearea"].AsArray();
        return Reply.Rows("InstfloorDATA", c.Of(Tables.Floors).Select(floor =>
        {
            floor["buidling_desc"] = buildings.FirstOrDefault(b => b.Get("building_id") == floor.Get("buiding_id"))?.Get("buidling_desc") ?? "";
            floor["floor_desc"] = floor.Get("floor_id") == "1" ? "Ground Floor" : "Floor " + floor.Get("floor_id");
            floor["Area_desc"] = string.Join(",", floor.Get("dp_area_id").Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(id => (string)areas.FirstOrDefault(a => (string)a["ID"] == id)?["Name"] ?? id));
            return floor;
        }));
    }

    public static object InsertDMKITEquipments_details(Call c)
    {
        c.Save(Tables.DMKit, SchoolRow(c, "buiding_id", "floor_id", "dmkitid", "person_in_charge", "available", "quantity", "whether_working",
            "need_repair", "location_on_floor", "remarks", "GetIPAddress"), "buiding_id", "floor_id", "dmkitid");
        return Reply.Saved();
    }

    public static object GetDMKITEquipments(Call c) => Reply.Rows("DMKITEquipmentsData", c.Of(Tables.DMKit));

    /// <summary>
    /// One row per disaster of the school, whatever the year.
    /// </summary>
    public static object InsertDisasterSeverity(Call c)
    {
        c.Save(Tables.DisasterSeverity, SchoolRow(c, "disaster_id", "dis_severity_id", "Previous_occurance_dt", "Total_Casulties_reported_pr_occ",
            "Previous_occurance_desciption", "Whether_Institute_Affected", "ip_address"), "disaster_id");
        return Reply.Saved();
    }

    /// <summary>
    /// The app reads these rows under the key DMCMembersDATA.
    /// </summary>
    public static object Getdisaster_Severity_School(Call c) => Reply.Rows("DMCMembersDATA", c.Of(Tables.DisasterSeverity).Select(row =>
    {
        row["disaster_desc"] = c.Service.Named("Disaster", "Id", row.Get("disaster_id")).Name;
        row["dis_severity_desc"] = c.Service.Named("DisasterSeverity", "ID", row.Get("dis_severity_id")).Name;
        return row;
    }));

    public static object Insertstructuredmitigation(Call c)
    {
        var old = c.Of(Tables.Structural).FirstOrDefault(x => x.Get("building_id") == c["building_id"]);
        var row = SchoolRow(c, StructuralFlags.Concat(new[] { "building_id", "declaring_unsafe_remarks", "repair_desc", "GetIPAddress" }).ToArray());
        row["UploadFile1"] = c.File("Photo1", old?.Get("UploadFile1"));
        c.Save(Tables.Structural, row, "building_id");
        return Reply.Saved();
    }

    /// <summary>
    /// The app sends a ticked flag as "Y" but ticks its box again only for "Yes".
    /// </summary>
    public static object Getstructuredmitigation(Call c) => Reply.Rows("StructuredMitigationdata", c.Of(Tables.Structural).Select(row =>
    {
        foreach (var flag in StructuralFlags)
            row[flag] = row.Get(flag) == "Y" ? "Yes" : row.Get(flag);
        return row;
    }));

    public static object Insertnon_structuredmitigation(Call c)
    {
        var old = c.Of(Tables.NonStructural).FirstOrDefault(x => x.Get("building_id") == c["building_id"] && x.Get("floor_id") == c["floor_id"]);
        var row = SchoolRow(c, "building_id", "floor_id", "dp_area_id", "AreaDetails", "falling_hazards_id", "falling_hazards_Details",
            "whether_non_structural_mitigation_action_taken", "non_structural_mitigation_action_taken_description", "GetIPAddress");
        row["UploadFile1"] = c.File("Photo1", old?.Get("UploadFile1"));
        c.Save(Tables.NonStructural, row, "building_id", "floor_id");
        return Reply.Saved();
    }

    public static object Getnon_structuredmitigation(Call c) => Reply.Rows("NonStructuredMitigationdata", c.Of(Tables.NonStructural));
}
