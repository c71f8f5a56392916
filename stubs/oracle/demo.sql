-- Demo rows for the stand-in Oracle server: the operators of the stand-in handheld (stubs/coredll,
-- device ID 3377-33FF-3953-9B5B-1AD0-FE9C-2365-CFA9), open move and shipping tasks, boxes at each
-- step and their materials.
insert into bcd.bcd_user values ('inv_pack_user', '10001', '3377-33FF-3953-9B5B-1AD0-FE9C-2365-CFA9', 'PMO', '1');
insert into bcd.bcd_user values ('inv_move_user', '10002', '3377-33FF-3953-9B5B-1AD0-FE9C-2365-CFA9', 'M', '1');
insert into bcd.bcd_user values ('inv_pack_user', '20001', '0000-0000-0000-0000-0000-0000-0000-0000', 'P', '2');
insert into bcd.bcd_user values ('inv_pack_place', '03', 'A-01', null, null);
insert into it.code values ('inv_pack_user', '10001');
insert into it.code values ('inv_move_user', '10002');
insert into it.code values ('inv_out_user', '10001');

-- 移库任务 M2612001（箱 03 已移库、04 已入库），出库任务 M2612002（箱 05 已装车、07 已包装）
insert into it.inv_store_work values ('M2612001', '03', '10001', null, '2026-12-20', null, null, null, 'M', null, 'M', null);
insert into it.inv_store_work values ('M2612001', '04', '10001', null, '2026-12-20', null, null, null, 'M', null, 'M', null);
insert into it.inv_store_work values ('M2612002', '05', null, '10001', null, null, '2026-12-21', null, null, 'O', 'O', null);
insert into it.inv_store_work values ('M2612002', '07', null, '10001', null, null, '2026-12-21', null, null, 'O', 'O', null);
insert into bcd.bcd_storage values ('M2612001', '03', '', '0', '10001', '1', null, '2026-12-10 08:00:00');
insert into bcd.bcd_storage values ('M2612001', '03', 'A0101', '6', '10001', '1', null, '2026-12-11 09:00:00');
insert into bcd.bcd_storage values ('M2612001', '04', 'A0102', '4', '10001', '1', null, '2026-12-11 09:30:00');
insert into bcd.bcd_storage values ('M2612002', '05', '', '0', '10001', '1', null, '2026-12-10 10:00:00');
insert into bcd.bcd_storage values ('M2612002', '05', '', '3', '10001', '1', null, '2026-12-12 10:00:00');
insert into bcd.bcd_storage values ('M2612002', '07', '', '0', '10001', '1', null, '2026-12-12 11:00:00');
insert into it.des_out values ('M2612001', '03', 'P-1001', '001', '螺丝', 'M4x10', 'O-01', 200, '2026-12-09');
insert into it.des_out values ('M2612001', '03', 'P-1002', '002', '垫片', 'SUS304', 'O-01', 200, '2026-12-09');
insert into it.des_out values ('M2612002', '05', 'P-2001', '001', '轴承', '6204', 'O-02', 10, '2026-12-09');
