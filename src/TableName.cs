/// <summary>
/// The DAO formats these names straight into its SQL, so each member is the table's name.
/// </summary>
public enum TableName
{
    st_gun,
    dy_gun,
    st_map,
    dy_map,
    dy_role,
    playerinfo,
    st_material,
    dy_material,
    dy_bullet,
    st_expcard,
    dy_expcard,
    st_talking,
    dy_talking,
    st_enemy,
    st_chapterreward,
    dy_chapterreward,
    dy_purchase,
    st_upgrade,
    st_equipment
}
