/*
 * Names the packet kinds for the network module, covering account checks and login, loading player
 * data, game sessions, item, character and quest actions, cash, accounts and ads, with none as the
 * zero value.
 */
namespace NetworkModule
{
    /// <summary>
    /// Values are implicit and run from 0 to 34 in declaration order, as the trailing comments
    /// record; inserting or reordering a member shifts every later number.
    /// </summary>
    public enum PacketInfo
    {
        /// <summary>
        /// An unset PacketInfo field or default(PacketInfo) equals none, because none holds 0.
        /// </summary>
        none,               //0
        id_check,           //1
        create_account,     //2
        login,              //3
        load_user_info,     //4
        load_inventory,     //5
        load_postal,        //6
        load_quest_info,    //7
        load_stage_record,  //8
        load_event,         //9
        load_play_info,     //10
        load_ranking,       //11
        save_user,          //12
        start_game,         //13
        stage_clear,        //14
        end_game,           //15
        levelup_item,       //16
        compound_item,      //17
        sell_item,          //18
        receive_postal,     //19
        buy_item,           //20
        purchase_inventory, //21
        buy_character,      //22
        levelup_character,  //23
        buy_equip_slot,     //24
        update_quest,       //25
        request_quest_reward,   //26    
        continue_game,          //27
        exit_game,          //28
        add_cash,           //29
        regist_id,          //30
        request_payload,    //31
        save_account,       //32
        load_account,       //33
        process_ad,         //34
    }
}
