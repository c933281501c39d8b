// Stand-in for the casino game server, which can't be had. It is written from the client scripts
// in src/ and the design's "Server events": a plain Socket.IO server (npm package socket.io) that
// answers every event the client emits with the keys its handlers read. Memory only: accounts,
// balances, rooms and histories live until the process ends. Nothing is canned: every answer
// comes from the player's own state, dice and cards are random and hands are scored simply.
// Listens on 127.0.0.1 only: PORT (9999), Socket.IO path /api-gateway/. Tai Xiu round lengths in
// seconds: TAIXIU_BET_SECONDS (30), TAIXIU_WAIT_SECONDS (3), TAIXIU_RESULT_SECONDS (10).
'use strict';
const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');

const seconds = (name, def) => (process.env[name] && Number(process.env[name]) >= 0 ? Number(process.env[name]) : def);
const PORT = Number(process.env.PORT) || 9999;
const STATE_SECONDS = [seconds('TAIXIU_BET_SECONDS', 30), seconds('TAIXIU_WAIT_SECONDS', 3), seconds('TAIXIU_RESULT_SECONDS', 10)];
const NOT_LOGGED_IN = 'Chưa đăng nhập';
const APP_CONFIG = { fanPageLink: 'https://fanpage.example/game', messageLink: 'https://message.example/game', phoneNumber: '0900000000' };
const MONEY = ['diamond', 'gold']; // roomType / moneyType 0 is diamond, 1 is gold
const HISTORY_ROWS = 100;

// helpers
const pad = (n) => String(n).padStart(2, '0');
const clock = (d = new Date()) => `${pad(d.getHours())}:${pad(d.getMinutes())}:${pad(d.getSeconds())}`;
const stamp = (d = new Date()) => `${clock(d)} ${pad(d.getDate())}/${pad(d.getMonth() + 1)}`;
const randomToken = () => crypto.randomBytes(16).toString('hex');
const int = (v) => { // an integer from a number or a numeric string, else NaN
  const n = typeof v === 'number' || (typeof v === 'string' && v.trim()) ? Number(v) : NaN;
  return Number.isSafeInteger(n) ? n : NaN;
};
const text = (v) => (typeof v === 'string' ? v.trim() : '');
const pushNewest = (list, row, max = HISTORY_ROWS) => { list.unshift(row); if (list.length > max) list.length = max; };
const roomTypeOf = (v) => { const t = int(v); return t === 0 || t === 1 ? t : NaN; };
const deal = (n, exclude = []) => { // n distinct random card indices (suit * 13 + rank, rank 0 the ace)
  const cards = [];
  while (cards.length < n) {
    const c = crypto.randomInt(52);
    if (!cards.includes(c) && !exclude.includes(c)) cards.push(c);
  }
  return cards;
};
const RANKS = ['A', '2', '3', '4', '5', '6', '7', '8', '9', '10', 'J', 'Q', 'K'];
const SUITS = ['♥', '♦', '♣', '♠']; // suit 1 is diamonds
const cardText = (c) => RANKS[c % 13] + SUITS[Math.floor(c / 13)];

// accounts
const accounts = new Map(); // userName -> account
const byToken = new Map(); // session token -> account
const byFacebook = new Map(); // facebook token -> account
let nextUserId = 1;
let nextRowId = 1;

function createAccount(userName, password) {
  const acc = {
    userId: nextUserId++, userName, password, nickname: null, token: randomToken(),
    userType: accounts.size === 0 ? 1 : 0, gold: 1000000, diamond: 1000000,
    moneyRows: [[], []], taiXiuRows: [[], []], taiXiuWon: 0, caoThap: null,
    miniRows: { mini_poker: [[], []], mini_ba_cay: [[], []], mini_cao_thap: [[], []] },
  };
  accounts.set(userName, acc);
  byToken.set(acc.token, acc);
  return acc;
}
const findByNickname = (nick) => [...accounts.values()].find((a) => a.nickname !== null && a.nickname === nick);
const userInfo = (a) => ({ token: a.token, nickname: a.nickname, userId: a.userId, gold: a.gold, diamond: a.diamond, userType: a.userType });

let io;
const balance = (acc, type) => acc[MONEY[type]];
const sendMoney = (acc) => io.to('user:' + acc.userId).emit('update_money', { gold: acc.gold, diamond: acc.diamond });
// Records a money change row; sends update_money to every socket of the account unless told not to
// (when a second change of the same action follows and will send it).
function changeMoney(acc, type, change, reason, send = true) {
  if (change !== 0) {
    acc[MONEY[type]] += change;
    pushNewest(acc.moneyRows[type], [nextRowId++, stamp(), reason, change, acc[MONEY[type]]]);
  }
  if (send) sendMoney(acc);
}

// Tai Xiu
const taiXiuRooms = [0, 1].map((type) => ({
  type, name: 'taixiu:' + type, sectionId: type === 0 ? 1000 : 5000, state: 0, endsAt: 0, timer: null,
  bets: new Map(), // userId -> { acc, tai, xiu }
  dice: [0, 0, 0], resultHistorys: [],
}));
const totals = (room) => {
  const all = { tai: 0, xiu: 0 };
  for (const b of room.bets.values()) { all.tai += b.tai; all.xiu += b.xiu; }
  return all;
};
const myBets = (room, acc) => { const b = acc && room.bets.get(acc.userId); return { tai: b ? b.tai : 0, xiu: b ? b.xiu : 0 }; };
const timeLeft = (room) => Math.max(0, Math.round(room.endsAt - Date.now()));

function notifyRoom(room) {
  let countTai = 0, countXiu = 0;
  for (const b of room.bets.values()) { if (b.tai > 0) countTai++; if (b.xiu > 0) countXiu++; }
  io.to(room.name).emit('tai_xiu_update_notify', {
    taiXiuPuttedAll: totals(room), state: room.state, timeLeft: timeLeft(room), countTai, countXiu, sectionId: room.sectionId,
  });
}
function enterState(room, state) {
  room.state = state;
  const ms = STATE_SECONDS[state] * 1000;
  room.endsAt = Date.now() + ms;
  clearTimeout(room.timer);
  room.timer = setTimeout(() => nextState(room), ms);
  notifyRoom(room);
}
function nextState(room) {
  if (room.state === 0) return enterState(room, 1);
  if (room.state === 1) { rollDice(room); return enterState(room, 2); }
  room.sectionId++;
  room.bets.clear();
  enterState(room, 0);
}
function rollDice(room) {
  room.dice = [1, 2, 3].map(() => crypto.randomInt(1, 7));
  const result = room.dice[0] + room.dice[1] + room.dice[2] >= 11 ? 1 : 2; // 1 Tai, 2 Xiu
  pushNewest(room.resultHistorys, result);
  io.to(room.name).emit('tai_xiu_result_notify', {
    dice1: room.dice[0], dice2: room.dice[1], dice3: room.dice[2], resultHistorys: room.resultHistorys, sectionId: room.sectionId,
  });
  const time = clock();
  for (const { acc, tai, xiu } of room.bets.values()) {
    for (const [side, bet] of [[1, tai], [2, xiu]]) {
      if (bet <= 0) continue;
      const won = side === result ? bet * 2 : 0;
      pushNewest(acc.taiXiuRows[room.type], [room.sectionId, time, side, result, bet, won]);
      if (won > 0) {
        acc.taiXiuWon += won;
        changeMoney(acc, room.type, won, `Tài Xỉu #${room.sectionId}: thắng ${side === 1 ? 'Tài' : 'Xỉu'}`);
      }
    }
  }
}
function joinTaiXiu(socket, type) {
  for (const r of taiXiuRooms) if (r.type !== type) socket.leave(r.name);
  socket.join(taiXiuRooms[type].name);
  socket.data.taiXiu = type;
}
function leaveTaiXiu(socket) {
  for (const r of taiXiuRooms) socket.leave(r.name);
  socket.data.taiXiu = null;
}

// mini games: jackpot funds and hand scoring
const funds = new Map(); // "game:roomType:roomId" -> jackpot fund
const fundBase = (stake) => stake * 500;
const fundOf = (key, stake) => { if (!funds.has(key)) funds.set(key, fundBase(stake)); return funds.get(key); };

function pokerScore(cards) {
  const ranks = cards.map((c) => c % 13), suits = cards.map((c) => Math.floor(c / 13));
  const counts = new Map();
  for (const r of ranks) counts.set(r, (counts.get(r) || 0) + 1);
  const groups = [...counts.values()].sort((a, b) => b - a);
  const flush = suits.every((s) => s === suits[0]);
  const sorted = [...counts.keys()].sort((a, b) => a - b);
  const royal = counts.size === 5 && [0, 9, 10, 11, 12].every((r) => counts.has(r)); // 10 J Q K A
  const straight = counts.size === 5 && (sorted[4] - sorted[0] === 4 || royal);
  if (flush && royal) return 1;
  if (flush && straight) return 2;
  if (groups[0] === 4) return 3;
  if (groups[0] === 3 && groups[1] === 2) return 4;
  if (flush) return 5;
  if (straight) return 6;
  if (groups[0] === 3) return 7;
  if (groups[0] === 2 && groups[1] === 2) return 8;
  if (groups[0] === 2 && [...counts].some(([r, n]) => n === 2 && (r === 0 || r >= 10))) return 9; // J, Q, K, A
  return 0;
}
function baCayScore(cards) {
  const ranks = cards.map((c) => c % 13), suits = cards.map((c) => Math.floor(c / 13));
  const s = [...ranks].sort((a, b) => a - b);
  if (s[2] === 0) return 1; // three aces
  const run = (s[1] === s[0] + 1 && s[2] === s[1] + 1) || (s[0] === 0 && s[1] === 11 && s[2] === 12);
  if (run && suits.every((x) => x === suits[0])) return 2;
  if (s[0] === s[2]) return 3;
  const points = ranks.reduce((t, r) => t + (r < 9 ? r + 1 : 0), 0) % 10; // A 1, 2..9 face, 10 J Q K 0
  if (points === 0) return cards.includes(13) ? 4 : 5; // 13: ace of diamonds
  if (points >= 8) return 6;
  if (points >= 6) return 7;
  return 8;
}
// Code 1 of both games wins the room's jackpot fund; other codes pay stake x multiplier.
const SLOTS = {
  mini_poker: { name: 'Mini Poker', cards: 5, score: pokerScore, lost: 0, multiplier: { 2: 100, 3: 40, 4: 15, 5: 10, 6: 6, 7: 4, 8: 2, 9: 1 } },
  mini_ba_cay: { name: 'Mini 3 Cây', cards: 3, score: baCayScore, lost: 8, multiplier: { 2: 50, 3: 20, 4: 10, 5: 5, 6: 2, 7: 1 } },
};
const STAKES = { mini_poker: [100, 1000, 10000], mini_ba_cay: [100, 1000, 10000], mini_cao_thap: [1000, 10000, 50000, 100000, 500000] };
const miniRoom = (game, p) => { // { roomType, roomId, stake, key } or null when out of range
  const roomType = roomTypeOf(p.roomType), roomId = int(p.roomId);
  if (Number.isNaN(roomType) || !(roomId >= 0 && roomId < STAKES[game].length)) return null;
  return { roomType, roomId, stake: STAKES[game][roomId], key: `${game}:${roomType}:${roomId}` };
};
const KEYS = { // game -> [jackpot fund key, history key]
  mini_poker: ['miniPokerMoney', 'miniPokerPlayHistories'], mini_ba_cay: ['miniBaCayMoney', 'miniBaCayPlayHistories'],
  mini_cao_thap: ['miniCaoThapMoney', 'miniCaoThapPlayHistories'],
};
const feedFund = (room) => funds.set(room.key, fundOf(room.key, room.stake) + Math.floor(room.stake / 20)); // 5% of a stake
const sendFund = (game, room, socket) =>
  io.to([room.key, socket.id]).emit(game + '_update_section', { [KEYS[game][0]]: fundOf(room.key, room.stake) });

// Cao Thap: ranks compare with the ace lowest; a right guess sets the bank to bank x 12 / ranks left.
const caoThapOdds = (bank, card) => {
  const r = card % 13, higher = 12 - r, lower = r;
  return { caoMoney: higher ? Math.floor(bank * 12 / higher) : 0, thapMoney: lower ? Math.floor(bank * 12 / lower) : 0 };
};
const caoThapView = (t) => (t
  ? { baiDaBiet: t.shown, soQuanAtDaHienThi: t.aces, bankMoney: t.bank, ...caoThapOdds(t.bank, t.shown.at(-1)), baiDangHienThi: t.shown.at(-1) }
  : { baiDaBiet: [], soQuanAtDaHienThi: 0, bankMoney: 0, caoMoney: 0, thapMoney: 0, baiDangHienThi: 0 });
function endCaoThap(acc, hit, won) {
  const t = acc.caoThap;
  acc.caoThap = null;
  if (won > 0) changeMoney(acc, t.roomType, won, hit ? 'Cao Thấp: nổ hũ' : 'Cao Thấp: nhận thưởng');
  pushNewest(acc.miniRows.mini_cao_thap[t.roomType],
    [nextRowId++, clock(), t.shown.length, hit ? 1 : 0, t.shown.map(cardText).join(' '), t.stake, won]);
}

// server
const httpServer = http.createServer((req, res) => { res.writeHead(404); res.end(); });
io = new Server(httpServer, { path: '/api-gateway/', allowEIO3: true, serveClient: false });

function parse(raw) {
  if (typeof raw === 'string') { try { raw = JSON.parse(raw); } catch { raw = {}; } }
  return raw && typeof raw === 'object' ? raw : {};
}

io.on('connection', (socket) => {
  socket.data.mini = {}; // game -> the mini game room the socket is in
  // on(ev, fn, needsLogin, deniedEv, denied): fn(payload, account, send, no) where send(data) answers
  // on ev and no(message) answers { status: 1, message }. An event that needs a
  // login, from a socket without one, is refused on deniedEv (ev by default; null: ignored).
  const on = (ev, fn, needsLogin = true, deniedEv = ev, denied = () => ({})) => socket.on(ev, (raw) => {
    try {
      const p = parse(raw), acc = socket.data.account;
      const send = (data) => socket.emit(ev, data), no = (message) => send({ status: 1, message });
      if (acc || !needsLogin) return fn(p, acc, send, no);
      if (deniedEv) socket.emit(deniedEv, { status: 1, message: NOT_LOGGED_IN, ...denied(p) });
    } catch (e) { console.error(`${ev}: ${e && e.stack}`); }
  });
  const quiet = (ev, fn) => on(ev, fn, true, null); // needs a login; has no status to refuse with

  function unbind() {
    if (socket.data.account) socket.leave('user:' + socket.data.account.userId);
    socket.data.account = null;
    leaveTaiXiu(socket);
    for (const g of Object.keys(STAKES)) leaveMini(g);
  }
  const logIn = (acc, send, no, failure) => {
    if (!acc) return no(failure);
    unbind();
    socket.data.account = acc;
    socket.join('user:' + acc.userId);
    send({ status: 0, message: 'Đăng nhập thành công', userInfo: userInfo(acc), appConfig: APP_CONFIG });
  };

  // accounts
  on('register', (p, _, send, no) => {
    const userName = text(p.userName), password = text(p.password);
    if (!userName || !password) return no('Tên đăng nhập và mật khẩu không được để trống');
    if (accounts.has(userName)) return no('Tên đăng nhập đã tồn tại');
    createAccount(userName, password);
    send({ status: 0, message: 'Đăng ký thành công' });
  }, false);
  on('login', (p, _, send, no) => {
    if (p.type !== 'FACEBOOK') {
      const acc = accounts.get(text(p.userName));
      return logIn(acc && acc.password === text(p.password) ? acc : null, send, no, 'Sai tên đăng nhập hoặc mật khẩu');
    }
    const fbToken = text(p.password) || text(p.token); // the password field carries the token
    if (!fbToken) return no('Đăng nhập Facebook thất bại');
    if (!byFacebook.has(fbToken)) {
      let userName;
      do userName = 'fb_' + crypto.randomBytes(4).toString('hex'); while (accounts.has(userName));
      byFacebook.set(fbToken, createAccount(userName, randomToken()));
    }
    logIn(byFacebook.get(fbToken), send, no);
  }, false);
  on('login_token', (p, _, send, no) => logIn(byToken.get(text(p.token)), send, no, 'Phiên đăng nhập đã hết hạn'), false);
  on('logout', (p, _, send) => { unbind(); send({ status: 0 }); }, false);
  on('register_nickname', (p, acc, send, no) => {
    const nickname = text(p.nickname), owner = findByNickname(nickname);
    if (!nickname) return no('Tên nhân vật không được để trống');
    if (owner && owner !== acc) return no('Tên nhân vật đã tồn tại');
    acc.nickname = nickname;
    send({ status: 0, message: 'Đặt tên thành công' });
  });

  // money
  quiet('get_money_change_history', (p, acc, send) => {
    const moneyType = roomTypeOf(p.moneyType);
    if (!Number.isNaN(moneyType)) send({ moneyType, moneyChangeHistories: acc.moneyRows[moneyType] });
  });
  on('convert_money', (p, acc, send, no) => {
    const amount = int(p.moneyToConvert);
    if (!(amount > 0)) return no('Số tiền không hợp lệ');
    if (amount > acc.diamond) return no('Không đủ kim cương');
    changeMoney(acc, 0, -amount, 'Đổi kim cương sang vàng', false);
    changeMoney(acc, 1, amount, 'Nhận vàng từ kim cương');
    send({ status: 0, message: 'Đổi tiền thành công' });
  });

  // agency
  quiet('get_list_agency', (p, acc, send) =>
    send({ userInfos: [...accounts.values()].filter((a) => a.userType === 2).map((a) => [a.nickname, a.userType, a.gold]) }));
  on('change_user_type', (p, acc, send, no) => {
    const userType = int(p.userType), target = findByNickname(text(p.nickname));
    if (acc.userType !== 1) return no('Bạn không có quyền thực hiện thao tác này');
    if (!(userType >= 0 && userType <= 2)) return no('Loại tài khoản không hợp lệ');
    if (!target) return no('Không tìm thấy người chơi');
    target.userType = userType;
    send({ status: 0, message: 'Thao tác thành công' });
  });

  // Tai Xiu
  quiet('tai_xiu_join_or_create_room', (p, acc, send) => {
    const type = roomTypeOf(p.roomType), room = taiXiuRooms[type];
    if (!room) return;
    joinTaiXiu(socket, type);
    send({
      taiXiuPuttedMy: myBets(room, acc), taiXiuPuttedAll: totals(room), timeLeft: timeLeft(room), state: room.state,
      dice1: room.dice[0], dice2: room.dice[1], dice3: room.dice[2], sectionId: room.sectionId, resultHistorys: room.resultHistorys,
    });
  });
  on('tai_xiu_switch_room', (p, acc, send, no) => {
    const type = roomTypeOf(p.roomType);
    if (Number.isNaN(type)) return no('Phòng không hợp lệ');
    joinTaiXiu(socket, type);
    send({ status: 0, roomType: type });
  });
  on('tai_xiu_leave_room', (p, acc, send) => { leaveTaiXiu(socket); send({ status: 0 }); });
  const taiXiuRoomFor = (p) => taiXiuRooms[roomTypeOf(p.roomType)] || taiXiuRooms[socket.data.taiXiu ?? 0];
  on('tai_xiu_put', (p, acc, send) => {
    const room = taiXiuRoomFor(p), put = p.taiXiuPutted || {};
    const answer = (status, message) => send({ status, message, taiXiuMyPutted: myBets(room, acc), taiXiuAllPutted: totals(room) });
    const tai = int(put.tai ?? 0), xiu = int(put.xiu ?? 0);
    if (room.state !== 0) return answer(1, 'Đã hết thời gian đặt cược');
    if (!(tai >= 0 && xiu >= 0) || tai + xiu === 0) return answer(1, 'Số tiền cược không hợp lệ');
    if (tai + xiu > balance(acc, room.type)) return answer(1, 'Bạn không đủ tiền để đặt cược');
    const bet = room.bets.get(acc.userId) || { acc, tai: 0, xiu: 0 };
    bet.tai += tai;
    bet.xiu += xiu;
    room.bets.set(acc.userId, bet);
    changeMoney(acc, room.type, -(tai + xiu), `Tài Xỉu #${room.sectionId}: đặt cược`);
    answer(0, 'Đặt cược thành công');
  }, true, 'tai_xiu_put', (p) => ({ taiXiuMyPutted: { tai: 0, xiu: 0 }, taiXiuAllPutted: totals(taiXiuRoomFor(p)) }));
  quiet('tai_xiu_play_history', (p, acc, send) => {
    const roomType = roomTypeOf(p.roomType);
    if (!Number.isNaN(roomType)) send({ roomType, taiXiuPlayHistories: acc.taiXiuRows[roomType] });
  });
  quiet('tai_xiu_top', (p, acc, send) => send({
    taiXiuTops: [...accounts.values()].filter((a) => a.taiXiuWon > 0).sort((a, b) => b.taiXiuWon - a.taiXiuWon).slice(0, 10)
      .map((a, i) => [i + 1, a.nickname ?? a.userName, a.taiXiuWon]),
  }));

  // mini games: rooms and histories
  function leaveMini(game) {
    if (socket.data.mini[game]) socket.leave(socket.data.mini[game].key);
    delete socket.data.mini[game];
  }
  for (const game of Object.keys(STAKES)) {
    on(game + '_join_room', (p, acc, send, no) => {
      const room = miniRoom(game, p);
      if (!room) return no('Phòng không hợp lệ');
      leaveMini(game);
      socket.data.mini[game] = room;
      socket.join(room.key);
      send({ status: 0 });
      sendFund(game, room, socket);
    });
    on(game + '_leave_room', (p, acc, send) => { leaveMini(game); send({ status: 0 }); });
    quiet(game + '_play_history', (p, acc, send) => {
      const roomType = roomTypeOf(p.roomType);
      if (!Number.isNaN(roomType)) send({ roomType, [KEYS[game][1]]: acc.miniRows[game][roomType] });
    });
  }

  // Mini Poker and Mini 3 Cay: one spin
  for (const [game, g] of Object.entries(SLOTS)) {
    on(game + '_start', (p, acc, send, no) => {
      const room = miniRoom(game, p);
      if (!room) return no('Phòng không hợp lệ');
      if (room.stake > balance(acc, room.roomType)) return no('Bạn không đủ tiền để chơi');
      changeMoney(acc, room.roomType, -room.stake, `${g.name}: quay`, false);
      const cards = deal(g.cards), result = g.score(cards);
      let moneyWin = room.stake * (g.multiplier[result] || 0);
      if (result === 1) { moneyWin = fundOf(room.key, room.stake); funds.set(room.key, fundBase(room.stake)); }
      send({ status: 0, message: '', cards, result, moneyWin });
      changeMoney(acc, room.roomType, moneyWin, `${g.name}: ${result === 1 ? 'nổ hũ' : 'thắng'}`);
      pushNewest(acc.miniRows[game][room.roomType], [nextRowId++, clock(), room.stake, result === g.lost ? 0 : result, moneyWin]);
      feedFund(room);
      sendFund(game, room, socket);
    });
  }

  // Mini Cao Thap: a turn of high/low guesses, answered on mini_cao_thap_turn_result
  const turnResult = (data) => socket.emit('mini_cao_thap_turn_result', data);
  const turnDenied = () => caoThapView(null);
  on('mini_cao_thap_start', (p, acc) => {
    const refuse = (message) => turnResult({ status: 1, message, ...caoThapView(acc.caoThap) });
    const room = miniRoom('mini_cao_thap', p);
    if (acc.caoThap) return refuse('Bạn đang có lượt chơi chưa kết thúc');
    if (!room) return refuse('Phòng không hợp lệ');
    if (room.stake > balance(acc, room.roomType)) return refuse('Bạn không đủ tiền để chơi');
    changeMoney(acc, room.roomType, -room.stake, 'Cao Thấp: đặt cược');
    const card = deal(1)[0];
    acc.caoThap = { ...room, bank: room.stake, shown: [card], aces: card % 13 ? 0 : 1 };
    turnResult({ status: 0, message: '', ...caoThapView(acc.caoThap) });
    feedFund(room);
    sendFund('mini_cao_thap', room, socket);
  }, true, 'mini_cao_thap_turn_result', turnDenied);
  on('mini_cao_thap_choice', (p, acc, send) => {
    const t = acc.caoThap, choice = int(p.choice);
    if (!t) return turnResult({ status: 1, message: 'Bạn chưa bắt đầu lượt chơi', ...caoThapView(null) });
    if (choice !== 0 && choice !== 1) return turnResult({ status: 1, message: 'Lựa chọn không hợp lệ', ...caoThapView(t) });
    const last = t.shown.at(-1), odds = caoThapOdds(t.bank, last);
    const card = deal(1, t.shown)[0], rank = card % 13, before = last % 13;
    t.shown.push(card);
    if (rank === 0) t.aces++;
    const right = choice === 0 ? rank > before : rank < before;
    let result; // set when the turn ends
    if (rank !== before && !right) { t.bank = 0; result = 0; } // a wrong guess loses the bank
    else {
      if (right) t.bank = choice === 0 ? odds.caoMoney : odds.thapMoney; // an equal rank keeps it
      if (t.aces >= 3) { // the third ace: the bank plus the jackpot fund
        t.bank += fundOf(t.key, t.stake);
        funds.set(t.key, fundBase(t.stake));
        result = 1;
      }
    }
    if (result === undefined) turnResult({ status: 0, message: '', ...caoThapView(t) });
    else {
      endCaoThap(acc, result === 1, t.bank);
      turnResult({ status: 0, message: '', ...caoThapView(t), caoMoney: 0, thapMoney: 0, result });
      if (result === 1) sendFund('mini_cao_thap', t, socket);
    }
    send({ status: 0 });
  }, true, 'mini_cao_thap_turn_result', turnDenied);
  on('mini_cao_thap_new_turn', (p, acc, send, no) => {
    const t = acc.caoThap;
    if (!t) return no('Bạn chưa bắt đầu lượt chơi');
    endCaoThap(acc, false, t.bank);
    send({ status: 0, message: `Bạn nhận được ${t.bank}` });
  });
});

for (const room of taiXiuRooms) {
  enterState(room, 0);
  setInterval(() => notifyRoom(room), 1000);
}
httpServer.listen(PORT, '127.0.0.1', () => console.log(`listening on ${PORT}`));
